using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Reads the four saved best laps once at start. The public methods are meant as button handlers
/// for scene changes.
/// </summary>
public class TrackManager : MonoBehaviour {

	public float track1Best;
	public float track2Best;
	public float track3Best;
	public float track4Best;
	public Text track1Text;
	public Text track2Text;
	public Text track3Text;
	public Text track4Text;
	public GameObject shareButton1;
	public GameObject shareButton2;
	public GameObject shareButton3;
	public GameObject shareButton4;
	public GameObject viewButton1;
	public GameObject viewButton2;
	public GameObject viewButton3;
	public GameObject viewButton4;

	// Use this for initialization
	void Start () {

		track1Best = PlayerPrefs.GetFloat ("Track1Best");
		track2Best = PlayerPrefs.GetFloat ("Track2Best");
		track3Best = PlayerPrefs.GetFloat ("Track3Best");
		track4Best = PlayerPrefs.GetFloat ("Track4Best");


		// Only a stored value of 10000 or more shows the placeholder. A missing key reads as 0,
		// which is below 10000, so it is shown as 00:00:000.
		if (track1Best < 10000) {
			TimeSpan time1 = TimeSpan.FromSeconds (track1Best); 
			// Minutes is the minutes component only, so whole hours are dropped. {2:000} pads
			// Milliseconds to three digits. For example, 83.056 s shows as 01:23:056.
			string track1Timer = string.Format ("{0:00}:{1:00}:{2:000}", time1.Minutes, time1.Seconds, time1.Milliseconds);
			track1Text.text = "Best: " + track1Timer;
		} else {
			track1Text.text = "Best: --:--";
		}

		if (track2Best < 10000) {
			TimeSpan time2 = TimeSpan.FromSeconds (track2Best); 
			string track2Timer = string.Format ("{0:00}:{1:00}:{2:000}", time2.Minutes, time2.Seconds, time2.Milliseconds);
			track2Text.text = "Best: " + track2Timer;
		} else {
			track2Text.text = "Best: --:--";
		}

		if (track3Best < 10000) {
			TimeSpan time3 = TimeSpan.FromSeconds (track3Best); 
			string track3Timer = string.Format ("{0:00}:{1:00}:{2:000}", time3.Minutes, time3.Seconds, time3.Milliseconds);
			track3Text.text = "Best: " + track3Timer;
		} else {
			track3Text.text = "Best: --:--";
		}

		if (track4Best < 10000) {
			TimeSpan time4 = TimeSpan.FromSeconds (track4Best); 
			string track4Timer = string.Format ("{0:00}:{1:00}:{2:000}", time4.Minutes, time4.Seconds, time4.Milliseconds);
			track4Text.text = "Best: " + track4Timer;
		} else {
			track4Text.text = "Best: --:--";
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Back(){
		// This loads by build index, so it depends on the main menu being scene 0 in the build
		// settings.
		Application.LoadLevel(0);
	}

	public void Track1(){
		// Scene names must match the build settings exactly.
		Application.LoadLevel("Level1");
	}

	public void Track2(){
		Application.LoadLevel("Level2");
	}

	public void Track3(){
		Application.LoadLevel("Level3");
	}

	public void Track4(){
		Application.LoadLevel("Level4");
	}

	public void Garage(){
		Application.LoadLevel("Garage");
	}

}
