/*
 * Records the player car's position and rotation into shared 300-slot buffers, one sample every
 * half second once the race starts, and replays a saved path as a ghost car. When a lap beats the
 * best, GameManager saves the buffers through the static RecordGhostLevel methods, and after every
 * lap it calls resetGhostRecord. The next Update sees that flag, restarts sampling into fresh
 * buffers and reloads the saved path. Playback on tracks 1 to 3 walks through consecutive saved
 * samples, interpolating from each one to the next.
 */
using UnityEngine;

public class GhostCar : MonoBehaviour
{

	public Transform currentCar;
	public Transform ghostCar;

	/// <summary>
	/// The saved path being replayed; ghostSample and nextGhostSample index into it.
	/// </summary>
	public Vector3[] ghostCarPosition;
	public Quaternion[] ghostCarRotation;

	public Vector3 lastCarPos;
	public Vector3 nextCarPos;

	public Quaternion lastCarRot;
	public Quaternion nextCarRot;

	/// <summary>
	/// Static so that the static Record methods, called from GameManager, can save the current lap
	/// without a reference to this component.
	/// </summary>
	public static Vector3[] currentCarPosition;
	public static Quaternion[] currentCarRotation;

	/// <summary>
	/// Seconds of playback spent moving between two saved samples. With 5, lerpPosition gains 0.2
	/// per second.
	/// </summary>
	public float lerpTime = 5;
	Vector3 velocity = Vector3.zero;

	/// <summary>
	/// The next buffer slot that CollectCarData writes to.
	/// </summary>
	int nextSlot;
	int ghostSample;
	int nextGhostSample;


	public float lerpPosition;
	public bool ghostData;
	public bool collectingData;
	public bool ghostCarOn;

	/// <summary>
	/// Set by resetGhostRecord and consumed by the next Update.
	/// </summary>
	public static bool resetData;
	void Start ()
	{ 
		// Only RecordGhostLevelN sets the TrackNGhost flag, so a track shows a ghost only after a
		// best lap has been saved there.
		if (Application.loadedLevelName == "Level1" && PlayerPrefs.GetInt ("Track1Ghost") == 1)
		{
			//Grab Ghost Data - Level1
			ghostCarPosition = PlayerPrefsX.GetVector3Array ("ghostPosition_Level1");
			ghostCarRotation = PlayerPrefsX.GetQuaternionArray ("ghostRotation_Level1");
		
			//Ghost car On
			ghostData = true;

			// Indices 0 and 1 are read directly, so a saved path needs at least two samples.
			ghostCar.position = ghostCarPosition [0];
			ghostCar.rotation = ghostCarRotation [0];
		
			lastCarPos = ghostCarPosition [0];
			nextCarPos = ghostCarPosition [1];
		
			lastCarRot = ghostCarRotation [0];
			nextCarRot = ghostCarRotation [1];
		
		} 
	
		else if (Application.loadedLevelName == "Level2" && PlayerPrefs.GetInt ("Track2Ghost") == 1)
		{
			//Grab Ghost Data
			ghostCarPosition = PlayerPrefsX.GetVector3Array ("ghostPosition_Level2");
			ghostCarRotation = PlayerPrefsX.GetQuaternionArray ("ghostRotation_Level2");
		
			//Ghost car On
			ghostData = true;

			ghostCar.position = ghostCarPosition [0];
			ghostCar.rotation = ghostCarRotation [0];
		
			lastCarPos = ghostCarPosition [0];
			nextCarPos = ghostCarPosition [1];
		
			lastCarRot = ghostCarRotation [0];
			nextCarRot = ghostCarRotation [1];
		
		} 

		else if (Application.loadedLevelName == "Level3" && PlayerPrefs.GetInt ("Track3Ghost") == 1)
		{
			//Grab Ghost Data
			ghostCarPosition = PlayerPrefsX.GetVector3Array ("ghostPosition_Level3");
			ghostCarRotation = PlayerPrefsX.GetQuaternionArray ("ghostRotation_Level3");
		
			//Ghost car On
			ghostData = true;
		
			ghostCar.position = ghostCarPosition [0];
			ghostCar.rotation = ghostCarRotation [0];
		
			lastCarPos = ghostCarPosition [0];
			nextCarPos = ghostCarPosition [1];
		
			lastCarRot = ghostCarRotation [0];
			nextCarRot = ghostCarRotation [1];
		
		} 

		else 
		{
			ghostData = false;
			ghostCar.gameObject.SetActive (false);
		}

		// 300 slots at one sample per 0.5 s hold 150 s of driving. CollectCarData drops anything
		// after that.
		currentCarPosition = new Vector3[300];
		currentCarRotation = new Quaternion[300];

		nextSlot = 0;
		ghostSample = 0;
		// nextGhostSample always stays one ahead of ghostSample.
		nextGhostSample = 1;
	
	}	
	
	// Update is called once per frame
	void Update ()
	{
		// playerCar is set in GameManager.Start, which runs before the first Update of objects
		// present at scene load. GetCarDetails also writes slot 0 straight away.
		if (!currentCar)
		{
			GetCarDetails ();
		}	
		
		if (GameManager.raceStart)
		{
			// collectingData stops the sampler from being scheduled again on each frame while
			// raceStart stays true.
			if (!collectingData)
			{
				collectingData = true;
				
				InvokeRepeating ("CollectCarData", 0f, .5f);
			}
			
			if (ghostCarOn && ghostData)
			{
				ghostCar.gameObject.SetActive (true);
			
				//-----Lerp
				lerpPosition += Time.deltaTime / lerpTime;
			
				ghostCar.position = Vector3.Lerp(lastCarPos, nextCarPos, lerpPosition);
				ghostCar.rotation = Quaternion.Slerp (lastCarRot, nextCarRot, lerpPosition);

				if (lerpPosition >= 1)
				{
					lerpPosition = 0;
					NextGhostCarPos ();
				}
			}			
			
			else
			{
				// Hidden whenever ghostCarOn is off; nothing in this class sets that field.
				ghostCar.gameObject.SetActive (false);
			}	
			
		}	
		
		if (resetData)
		{
			resetData = false;
			// Cancelling first stops a second schedule from stacking on the first. The zero delay
			// takes the new lap's first sample at once.
			CancelInvoke ("CollectCarData");
			InvokeRepeating ("CollectCarData", 0f, .5f);
			
			// Fresh arrays replace the finished lap's samples, which any Record call already read
			// before the flag was set.
			currentCarPosition = new Vector3[300];
			currentCarRotation = new Quaternion[300];
			
			nextSlot = 0;
			ghostSample = 0;
			nextGhostSample = 1;
			
			// Reloading picks up a path that GameManager may have just saved for a new best.
			if (Application.loadedLevelName == "Level1" && PlayerPrefs.GetInt ("Track1Ghost") == 1)
			{
				//Grab Ghost Data - Level1
				ghostCarPosition = PlayerPrefsX.GetVector3Array ("ghostPosition_Level1");
				ghostCarRotation = PlayerPrefsX.GetQuaternionArray ("ghostRotation_Level1");
				
				//Ghost car On
				ghostData = true;
				ghostCar.gameObject.SetActive (true);
				
				ghostCar.position = ghostCarPosition [0];
				ghostCar.rotation = ghostCarRotation [0];
				
				lastCarPos = ghostCarPosition [0];
				nextCarPos = ghostCarPosition [1];
				
				lastCarRot = ghostCarRotation [0];
				nextCarRot = ghostCarRotation [1];
				
			} 
			
			else if (Application.loadedLevelName == "Level2" && PlayerPrefs.GetInt ("Track2Ghost") == 1)
			{
				//Grab Ghost Data
				ghostCarPosition = PlayerPrefsX.GetVector3Array ("ghostPosition_Level2");
				ghostCarRotation = PlayerPrefsX.GetQuaternionArray ("ghostRotation_Level2");
				
				//Ghost car On
				ghostData = true;
				
				ghostCar.position = ghostCarPosition [0];
				ghostCar.rotation = ghostCarRotation [0];
				
				lastCarPos = ghostCarPosition [0];
				nextCarPos = ghostCarPosition [1];
				
				lastCarRot = ghostCarRotation [0];
				nextCarRot = ghostCarRotation [1];
				
			} 
			
			else if (Application.loadedLevelName == "Level3" && PlayerPrefs.GetInt ("Track3Ghost") == 1)
			{
				//Grab Ghost Data
				ghostCarPosition = PlayerPrefsX.GetVector3Array ("ghostPosition_Level3");
				ghostCarRotation = PlayerPrefsX.GetQuaternionArray ("ghostRotation_Level3");
				
				//Ghost car On
				ghostData = true;
				
				ghostCar.position = ghostCarPosition [0];
				ghostCar.rotation = ghostCarRotation [0];
				
				lastCarPos = ghostCarPosition [0];
				nextCarPos = ghostCarPosition [1];
				
				lastCarRot = ghostCarRotation [0];
				nextCarRot = ghostCarRotation [1];
				
			} 
			
			else 
			{
				ghostData = false;
				ghostCar.gameObject.SetActive (false);
			}
		}
	}

	void GetCarDetails()
	{
		// Takes the car chosen by GameManager and records one sample immediately.
		currentCar = GameManager.playerCar.transform;
		CollectCarData ();
	}


	void CollectCarData()
	{
		// Once every slot is filled, calls do nothing until a reset swaps in new arrays.
		if (nextSlot >= currentCarPosition.Length)
		{
			return;
		}

		//-----Record CarPosition
		currentCarPosition [nextSlot] = currentCar.position;
		currentCarRotation [nextSlot] = currentCar.rotation;
		nextSlot++;
	}
	
	/// <summary>
	/// Has no bounds check; nextGhostSample goes past the saved array after its last sample.
	/// </summary>
	void NextGhostCarPos()
	{
		// Both indices advance together, so the ghost moves from sample k to k+1.
		ghostSample ++;
		nextGhostSample ++;

		lastCarPos = ghostCarPosition [ghostSample];
		nextCarPos = ghostCarPosition [nextGhostSample];
		
		lastCarRot = ghostCarRotation [ghostSample];
		nextCarRot = ghostCarRotation [nextGhostSample];
	}


	public static void RecordGhostLevel1()
	{	
		
		// This flag tells Start and the reset path that a saved path exists for this track.
		PlayerPrefs.SetInt ("Track1Ghost", 1);
		
		//Record Ghost Path - Level1
		PlayerPrefsX.SetVector3Array ("ghostPosition_Level1", currentCarPosition);
		PlayerPrefsX.SetQuaternionArray ("ghostRotation_Level1", currentCarRotation);
	}

	public static void RecordGhostLevel2()
	{	
		
		PlayerPrefs.SetInt ("Track2Ghost", 1);
		
		//Record Ghost Path - Level2
		PlayerPrefsX.SetVector3Array ("ghostPosition_Level2", currentCarPosition);
		PlayerPrefsX.SetQuaternionArray ("ghostRotation_Level2", currentCarRotation);
	}

	public static void RecordGhostLevel3()
	{	
		
		PlayerPrefs.SetInt ("Track3Ghost", 1);
		
		//Record Ghost Path - Level3
		PlayerPrefsX.SetVector3Array ("ghostPosition_Level3", currentCarPosition);
		PlayerPrefsX.SetQuaternionArray ("ghostRotation_Level3", currentCarRotation);
	}

	public void RecordGhostLevel4()
	{			
		//Record Ghost Path - Level4
		PlayerPrefsX.SetVector3Array ("ghostPosition_Level4", currentCarPosition);
	}
	
	public static void resetGhostRecord()
	{
		// Only sets the flag; the reset itself happens in GhostCar's Update on a later frame.
		resetData = true;
	}
}
