/*
 * Runs one race scene. It picks and enables the player's car from the saved Vehicle choice, then
 * counts down six seconds before releasing the handbrake. It times each lap and shows a summary
 * when the race ends. Flags such as lapStart, lapEnd and raceFinish are public statics that
 * nothing in this class sets to true, and Update polls them each frame: it calls LapEnded once per
 * lapEnd and RaceEnd on every frame while raceFinish holds. LapEnded adds the corner-cut penalty,
 * keeps a per-track best in PlayerPrefs, and on tracks 1 to 3 has GhostCar save its recording when
 * the best improves. It then re-enables the waypoints and flags GhostCar to start a fresh
 * recording.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	//Timer Variables
	public float lapTimer;
	/// <summary>
	/// Seconds left in the start sequence. It starts at 6, and Update counts it down until it is -1
	/// or below.
	/// </summary>
	public float countDown;
	public float bestLapTime;

	/// <summary>
	/// Penalised per-lap totals, filled in by LapEnded and shown by RaceEnd.
	/// </summary>
	public float firstLapTime;
	public float secondLapTime;
	public float thirdLapTime;
	public float currentTrackBestLap2;

	public static float waypointCount;
	/// <summary>
	/// Instance copy of the static waypointCount, refreshed every frame so the value appears in the
	/// Inspector, which does not show static fields.
	/// </summary>
	public float wayPointCounter;

	public Text lapTimerText;
	public Text countDownText;
	public Text LastLapTime;
	public Text bestLapText;

	public Text firstLapText;
	public Text secondLapText;
	public Text thirdLapText;
	public Text bestEndTimeText;

	//lap
	public static float cornerCutTime;
	public static bool lapStart;
	public static bool lapEnd;
	
	public static bool raceStart;
	public bool carStarted;
	public static bool firstLap;
	public static bool raceFinish;
	public static bool lastWaypointHit;

	/// <summary>
	/// Set by Advert, so RaceEnd requests the advert only once, even though it runs every frame
	/// while raceFinish holds.
	/// </summary>
	public bool advertRunning;


	//Components
	public GameObject raceCar01;
	public GameObject raceCar02;
	/// <summary>
	/// Static so that GhostCar can read the chosen car's transform.
	/// </summary>
	public static GameObject playerCar;
	public GameObject raceCam;
	public GameObject raceEndPanel;
	public GameObject cornerCut;
	public GameObject cornerCut2;
	/// <summary>
	/// Parent of the waypoints, found by name in Start. ResetWayPoints re-enables its children.
	/// </summary>
	public static Transform rootWayPoint;
	public Text cornerCutText;

	public static float lapCount;
	public Text lapCountText;

	void Start ()
	{
		// Time.timeScale keeps its value across scene loads, so without this line a restart after
		// Pause (0) or RaceEnd (0.1) would begin frozen or slowed.
		Time.timeScale = 1;
		lapTimer = 0;

		// Static fields also survive a reload through Restart, so every race sets them again here.
		lapStart = false;
		raceStart = false;

		countDown = 6f;
		carStarted = false;

		firstLap = true;
		raceFinish = false;
		lastWaypointHit = false;

		advertRunning = false;
		cornerCut.SetActive(false);
		cornerCut2.SetActive (false);

		waypointCount = 0;
		cornerCutTime = 0;
		lapCount = 0;

		// GarageScript stores 1 or 2 under this key. Any other value, including a missing key,
		// falls back to raceCar01.
		if(PlayerPrefs.GetInt("Vehicle") == 1)
		{	
			playerCar = raceCar01;
			
		}
		
		else if(PlayerPrefs.GetInt("Vehicle") == 2)
		{	
			playerCar = raceCar02;
			
		}
		
		else
		{	
			playerCar = raceCar01;
			
		}

		playerCar.SetActive (true);


		playerCar.GetComponent<RCCCarControllerV2> ().enabled = true;
		playerCar.GetComponent<PlayerManager>().enabled = true;
		// The handbrake holds the car until the countdown shows GO.
		playerCar.GetComponent<RCCCarControllerV2> ().mobileHandbrake = true;

		raceCam.GetComponent<RCCCarCamera> ().enabled = true;

		// Only Level1 to Level4 load a stored best. In any other scene bestLapTime keeps its
		// Inspector value.
		if (Application.loadedLevelName == "Level1")
		{
			bestLapTime = PlayerPrefs.GetFloat ("Track1Best");
		} 

		else if (Application.loadedLevelName == "Level2")
		{
			bestLapTime = PlayerPrefs.GetFloat ("Track2Best");
		} 

		else if (Application.loadedLevelName == "Level3")
		{
			bestLapTime = PlayerPrefs.GetFloat ("Track3Best");
		} 

		else if (Application.loadedLevelName == "Level4")
		{
			bestLapTime = PlayerPrefs.GetFloat ("Track4Best");
		}


		// Values of 10000 s or more show as "--:--" instead of a time.
		if (bestLapTime < 10000)
		{
			System.TimeSpan bestTimerSpan = System.TimeSpan.FromSeconds (bestLapTime);
			// Shows minutes:seconds:milliseconds, e.g. 75.05 s gives "01:15:050"; milliseconds are
			// padded to three digits.
			string bestLapTimeString = string.Format("{0:00}:{1:00}:{2:000}", bestTimerSpan.Minutes, bestTimerSpan.Seconds, bestTimerSpan.Milliseconds);
			bestLapText.text = bestLapTimeString;
		} 

		else
		{
			bestLapText.text = "--:--";
		}

		// The scene must contain an object named WayPoints.
		rootWayPoint = GameObject.Find ("WayPoints").transform;
	}


	
	void Update ()
	{
		//waypoint debug
		wayPointCounter = waypointCount;


		// GetKeyDown is true only on the frame the key goes down, so holding Menu toggles pause once.
		if (Input.GetKeyDown(KeyCode.Menu))
		{
			// Any time scale other than exactly 1 counts as paused here, so the key restores
			// normal speed.
			if(Time.timeScale == 1)
			{
				Pause ();
			}

			else
			{
				UnPause ();
			}
		}

		// For cornerCutTime 2 the text reads "+ 2secs". Only LapEnded hides the panels again.
		if (cornerCutTime > 0)
		{
			cornerCut.SetActive(true);
			cornerCut2.SetActive(true);
			cornerCutText.text = "+ " + cornerCutTime + "secs";

		}

		//countdown timer
		if (countDown > -1)
		{
			// As countDown falls: above 5 it shows blank; 5 to 4 shows "3" and starts the engine;
			// 4 to 3 shows "2"; 3 to 2 shows "1"; 2 to 1 shows "GO" and releases the car; 1 to 0
			// is blank. Below that it keeps falling until -1 and then this block stops running.
			countDown -= Time.deltaTime;
			countDownText.color = Color.yellow;

			//Show Countdown GFX
			if (countDown > 5f)
			{
				countDownText.text = string.Empty;
			}	

			else if (countDown > 4f)
			{
				//Display "3"
				countDownText.text = "3";

				// "3" stays up for about a second of frames, so carStarted keeps the engine call
				// to one.
				if (!carStarted)
				{
					carStarted = true;
					playerCar.GetComponent<RCCCarControllerV2>().KillOrStartEngine(1);
				}
			}

			else if (countDown > 3f)
			{
				//Display "2"
				countDownText.text = "2";
			}	

			else if (countDown > 2f)
			{
				//Display "1"
				countDownText.text = "1";
			}

			else if (countDown > 1f)
			{
				// Set again on every frame of the GO second. GhostCar watches this flag to begin
				// recording.
				raceStart = true;

				//Display "GO"
				countDownText.color = Color.green;
				countDownText.text = "GO";
				playerCar.GetComponent<RCCCarControllerV2> ().mobileHandbrake = false;
			}

			else if (countDown > 0f)
			{
				countDownText.text = string.Empty;
			}

		}

		//start the lap timer
		if (lapStart)
		{
			// Accumulates scaled frame time, so a pause (timeScale 0) stops the timer.
			lapTimer += Time.deltaTime;

			System.TimeSpan timerSpan = System.TimeSpan.FromSeconds (lapTimer);
			string lapTimeString = string.Format("{0:00}:{1:00}:{2:000}", timerSpan.Minutes, timerSpan.Seconds, timerSpan.Milliseconds);
			lapTimerText.text = lapTimeString;
		}

		if (lapEnd)
		{
			LapEnded (lapTimer);

		}


		//Current Lap UI
		if (lapCount == 1f)
		{
			// Any count above 2 shows "3/3". A count of 0 leaves the label unchanged.
			lapCountText.text = "1/3";
		}

		else if (lapCount == 2f)
		{
			lapCountText.text = "2/3";
		}

		else if (lapCount > 2f)
		{
			lapCountText.text = "3/3";
		}



		if (raceFinish)
		{
			// Runs again on every frame while raceFinish stays true.
			RaceEnd ();
		}
	}


	void LapEnded(float endTime)
	{
		// Cleared first so that Update does not call this method again on the next frame.
		lapEnd = false;
		lastWaypointHit = false;

		//Add Corner Cut Time
		float finalTime = endTime + cornerCutTime;

		// The stored and compared time is the raw timer plus the penalty, e.g. 62.5 s plus a 3 s
		// cut gives 65.5 s.
		Debug.Log ("Lap Time" + endTime);
		Debug.Log ("Added Time" + cornerCutTime);
		Debug.Log ("Final Lap Time" + finalTime);

		//lap time setting
		if (lapCount == 2f)
		{
			// lapCount is one ahead of the lap just finished: 2 stores the first lap, 3 the second
			// and 4 the third. Any other value stores nothing.
			firstLapTime = finalTime;
		}

		else if (lapCount == 3f)
		{
			secondLapTime = finalTime;
		}

		else if (lapCount == 4f)
		{
			thirdLapTime = finalTime;
		}





		//Grab Player Pref rem level1 or 2 depending
		float playerPrefLap;
		System.TimeSpan lastLapTimerSpan;
		string lastLapTimeString;

		if (Application.loadedLevelName == "Level1")
		{
			playerPrefLap = PlayerPrefs.GetFloat ("Track1Best");
			
			// A new best is saved only when the total is strictly lower. The ghost is saved in the
			// same step so that it matches that lap.
			if (finalTime < playerPrefLap)
			{
				PlayerPrefs.SetFloat ("Track1Best", finalTime);
				GhostCar.RecordGhostLevel1 ();
			}
			

			// The label is read back from PlayerPrefs, so it shows the new best if one was just
			// saved and the old best otherwise.
			System.TimeSpan bestTimerSpan = System.TimeSpan.FromSeconds (PlayerPrefs.GetFloat ("Track1Best"));
			string bestLapTimeString = string.Format("{0:00}:{1:00}:{2:000}", bestTimerSpan.Minutes, bestTimerSpan.Seconds, bestTimerSpan.Milliseconds);
			bestLapText.text = bestLapTimeString;
		} 

		else if (Application.loadedLevelName == "Level2")
		{
			playerPrefLap = PlayerPrefs.GetFloat ("Track2Best");
			
			if (finalTime < playerPrefLap)
			{
				PlayerPrefs.SetFloat ("Track2Best", finalTime);
				GhostCar.RecordGhostLevel2 ();
			}
			
			//best time text
			System.TimeSpan bestTimerSpan = System.TimeSpan.FromSeconds (PlayerPrefs.GetFloat ("Track2Best"));
			string bestLapTimeString = string.Format("{0:00}:{1:00}:{2:000}", bestTimerSpan.Minutes, bestTimerSpan.Seconds, bestTimerSpan.Milliseconds);
			bestLapText.text = bestLapTimeString;
		} 

		else if (Application.loadedLevelName == "Level3")
		{
			playerPrefLap = PlayerPrefs.GetFloat ("Track3Best");
			
			if (finalTime < playerPrefLap)
			{
				PlayerPrefs.SetFloat ("Track3Best", finalTime);
				GhostCar.RecordGhostLevel3 ();
			}
			
			//best time text
			System.TimeSpan bestTimerSpan = System.TimeSpan.FromSeconds (PlayerPrefs.GetFloat ("Track3Best"));
			string bestLapTimeString = string.Format("{0:00}:{1:00}:{2:000}", bestTimerSpan.Minutes, bestTimerSpan.Seconds, bestTimerSpan.Milliseconds);
			bestLapText.text = bestLapTimeString;
		} 

		else if (Application.loadedLevelName == "Level4")
		{
			playerPrefLap = PlayerPrefs.GetFloat ("Track4Best");
			
			if (finalTime < playerPrefLap)
			{
				PlayerPrefs.SetFloat ("Track4Best", finalTime);
			}
			
			//best time text
			System.TimeSpan bestTimerSpan = System.TimeSpan.FromSeconds (PlayerPrefs.GetFloat ("Track4Best"));
			string bestLapTimeString = string.Format("{0:00}:{1:00}:{2:000}", bestTimerSpan.Minutes, bestTimerSpan.Seconds, bestTimerSpan.Milliseconds);
			bestLapText.text = bestLapTimeString;
		}

		//Set last lap time text
		lastLapTimerSpan = System.TimeSpan.FromSeconds (finalTime);
		// The last-lap label uses the penalised total, not the raw timer.
		lastLapTimeString = string.Format("{0:00}:{1:00}:{2:000}", lastLapTimerSpan.Minutes, lastLapTimerSpan.Seconds, lastLapTimerSpan.Milliseconds);
		LastLapTime.text = lastLapTimeString;

		//reset timer
		lapTimer = 0;
		endTime = 0f;

		//reset corner cut
		cornerCut.SetActive(false);
		cornerCut2.SetActive(false);
		cornerCutTime = 0;
		
		waypointCount = 0;


		// resetGhostRecord only sets a flag, so GhostCar swaps its buffers on a later frame, after
		// the Record call above has already read them.
		ResetWayPoints ();
		GhostCar.resetGhostRecord ();
	}



	public void RaceEnd()
	{
		// A scale of 0.1 slows the scene instead of freezing it while the summary is shown.
		Time.timeScale = .1f;
		raceEndPanel.SetActive (true);

		if (!advertRunning)
		{
			Advert ();
		}

	

		if (Application.loadedLevelName == "Level1")
		{
			currentTrackBestLap2 = PlayerPrefs.GetFloat ("Track1Best");
			
		}

		else if (Application.loadedLevelName == "Level2")
		{
			currentTrackBestLap2 = PlayerPrefs.GetFloat ("Track2Best");
			
		} 

		else if (Application.loadedLevelName == "Level3")
		{
			currentTrackBestLap2 = PlayerPrefs.GetFloat ("Track3Best");
			
		} 

		else if (Application.loadedLevelName == "Level4")
		{
			currentTrackBestLap2 = PlayerPrefs.GetFloat ("Track4Best");
			
		} 
			
		System.TimeSpan bestEndTimerSpan = System.TimeSpan.FromSeconds (currentTrackBestLap2);
		string bestEndTimeString = string.Format("{0:00}:{1:00}:{2:000}", bestEndTimerSpan.Minutes, bestEndTimerSpan.Seconds, bestEndTimerSpan.Milliseconds);
		bestEndTimeText.text = bestEndTimeString;

		System.TimeSpan firstTimerSpan = System.TimeSpan.FromSeconds (firstLapTime);
		string firstLapTimeString = string.Format("{0:00}:{1:00}:{2:000}", firstTimerSpan.Minutes, firstTimerSpan.Seconds, firstTimerSpan.Milliseconds);
		firstLapText.text = firstLapTimeString;

		// A lap is shown in green when its total equals the stored track best exactly. A best set
		// in an earlier race matches none of these laps.
		if (firstLapTime == currentTrackBestLap2)
		{
			firstLapText.color = Color.green;
		}

		System.TimeSpan secondTimerSpan = System.TimeSpan.FromSeconds (secondLapTime);
		string secondLapTimeString = string.Format("{0:00}:{1:00}:{2:000}", secondTimerSpan.Minutes, secondTimerSpan.Seconds, secondTimerSpan.Milliseconds);
		secondLapText.text = secondLapTimeString;
		
		if (secondLapTime == currentTrackBestLap2)
		{
			secondLapText.color = Color.green;
		}
		
		System.TimeSpan thirdTimerSpan = System.TimeSpan.FromSeconds (thirdLapTime);
		string thirdLapTimeString = string.Format("{0:00}:{1:00}:{2:000}", thirdTimerSpan.Minutes, thirdTimerSpan.Seconds, thirdTimerSpan.Milliseconds);
		thirdLapText.text = thirdLapTimeString;
		
		if (thirdLapTime == currentTrackBestLap2)
		{
			thirdLapText.color = Color.green;
		}




	}



	public void Pause()
	{
		Time.timeScale = 0;
	}


	public void UnPause()
	{
		Time.timeScale = 1;
	}

	public void Restart()
	{
		// Reloads the current scene, and Start then resets the statics and the time scale.
		Advert ();
		Application.LoadLevel (Application.loadedLevel);
	}


	public void ExitLevel()
	{
		Advert ();
		// Loads the scene at build index 0.
		Application.LoadLevel (0);
	}


	public void ExitGame()
	{
		Application.Quit();
	}

	void Advert()
	{
		advertRunning = true;
		AdmobAd.Instance().LoadInterstitialAd();
		Debug.Log ("Advert");
	}



	public static void ResetWayPoints()
	{
		// Iterating a Transform visits only its direct children, not deeper descendants.
		foreach(Transform child in rootWayPoint)
		{
			child.gameObject.SetActive (true);
		}
	}

}
