/*
 * Title screen controller. On start it seeds missing PlayerPrefs entries for four track best times
 * and the vehicle choice. Its public methods change scene, set the quality level or quit, and
 * Update calls Play and Garage from joystick buttons 0 and 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleManager : MonoBehaviour
{
		public Text bestLapText;
		public float bestLapTime;
		// Use this for initialization
		void Start ()
		{
				// Existing keys are left untouched so saved values persist, and a missing best
				// time is seeded with 10000.
				if (PlayerPrefs.HasKey ("Track1Best")) {
				} else {
						PlayerPrefs.SetFloat ("Track1Best", 10000);
				}
				if (PlayerPrefs.HasKey ("Track2Best")) {
				} else {
						PlayerPrefs.SetFloat ("Track2Best", 10000);
				}
				if (PlayerPrefs.HasKey ("Track3Best")) {
				} else {
						PlayerPrefs.SetFloat ("Track3Best", 10000);
				}
				if (PlayerPrefs.HasKey ("Track4Best")) {
				} else {
						PlayerPrefs.SetFloat ("Track4Best", 10000);
				}
				if (PlayerPrefs.HasKey ("Vehicle")) {
				} else {
						PlayerPrefs.SetInt ("Vehicle", 1);
				}
		}
	
		// Update is called once per frame
		void Update ()
		{
				// GetKey stays true while the button is held, so this fires on every frame it
				// remains down.
				if (Input.GetKey (KeyCode.JoystickButton0)) {
						Play ();
				}
				if (Input.GetKey (KeyCode.JoystickButton2)) {
						Garage ();
				}
		}

		public void Play ()
		{
				Application.LoadLevel ("TrackSelect");
		}

		public void Garage ()
		{
				Application.LoadLevel ("Garage");
		}

		public void LowGraphics ()
		{
				// Quality levels are indices into the project's quality settings list.
				QualitySettings.SetQualityLevel (0);
		}

		public void MedGraphics ()
		{
				QualitySettings.SetQualityLevel (3);
		}

		public void HighGraphics ()
		{
				QualitySettings.SetQualityLevel (6);
		}

		public void ExitGame ()
		{
				Application.Quit ();
		}
}
