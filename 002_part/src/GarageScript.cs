/*
 * Lets the player choose one of two cars. MoveLeft and MoveRight, called by Update on joystick
 * buttons or from outside, save the choice under the PlayerPrefs key Vehicle, which GameManager
 * reads. Each also sets a target x that the slider eases towards every frame.
 */
using UnityEngine;

public class GarageScript : MonoBehaviour 
{
	public int currentCar;

	public float step;
	public Transform carSlider;
	public Vector3 carSliderPos;
	public bool moveLeft;
	public bool moveRight;

	void Start()
	{
		// Resets any time scale left over from a race and saves car 1 as the default choice.
		Time.timeScale = 1;
		currentCar = 1;
		SetVehicle(currentCar);
	}

	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKey(KeyCode.JoystickButton0))
		{
			MoveRight ();
		}
		
		if (Input.GetKey(KeyCode.JoystickButton2))
		{
			MoveLeft ();
		}
		
		if (Input.GetKey(KeyCode.Escape))
		{
			Exit ();
		}

		// Each frame covers a fraction step × deltaTime of the remaining gap, e.g. step 5 at 0.02
		// s moves 10%, so the slider eases in.
		carSlider.transform.position = Vector3.Lerp (carSlider.transform.position , carSliderPos, step * Time.deltaTime);
	}
	

	public void MoveLeft()
	{
		currentCar = 2;
		carSliderPos = carSlider.transform.position;
		// Only x changes; the slider keeps its current y and z.
		carSliderPos.x = -8;
		SetVehicle (currentCar);
	}

	public void MoveRight()
	{
		currentCar = 1;
		carSliderPos = carSlider.transform.position;
		carSliderPos.x = 0;
		SetVehicle (currentCar);
	}

	void SetVehicle(int vehicle)
	{
		PlayerPrefs.SetInt ("Vehicle", vehicle);
	}
	
	public void Exit()
	{
		Application.LoadLevel (0);
	}
	
	public void Race()
	{
		Application.LoadLevel ("TrackSelect");	
	}
}
