/*
 * Plays the game end to end by feeding Host.Command the same lines a player would type, then
 * checks scenes, labels, saved PlayerPrefs and captured console output. xUnit makes a new instance
 * for each test, so the constructor gives each test its own temporary prefs path that does not yet
 * exist, which leaves PlayerPrefs empty. Host.Start then resets the engine and loads the title
 * scene. It does not reset static state held by the game's own classes, such as Globals or
 * GameManager.playerCar, or QualitySettings.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the game through the host's commands and scenes, each test from empty PlayerPrefs.
/// </summary>
public class GameTests : IDisposable
{
	/// <summary>
	/// A fresh file name for each instance means PlayerPrefs.Load finds no file and starts empty.
	/// Only Host.Run writes the file, through PlayerPrefs.Save.
	/// </summary>
	readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		Console.SetOut(output);
		Host.Start(prefs);
	}

	public void Dispose()
	{
		// File.Delete does not throw when the file was never written, as in tests that never call
		// Host.Run.
		File.Delete(prefs);
	}

	/// <summary>
	/// Unlike Host.Run, Host.Command does not stop taking commands after the game asks to quit.
	/// </summary>
	static void Play(params string[] commands)
	{
		foreach (var command in commands)
			Host.Command(command);
	}

	/// <summary>
	/// GameObject.Find returns only active, undestroyed objects, so this throws a
	/// NullReferenceException when the label is hidden or gone.
	/// </summary>
	static Text Label(string name) => GameObject.Find(name).GetComponent<Text>();

	static GameManager Game => GameObject.Find("GameManager").GetComponent<GameManager>();

	/// <summary>
	/// Opens a track from the title menu and waits until the countdown shows GO.
	/// </summary>
	static void ToGo(string track) => Play("click Play", "click " + track, "wait 4");

	/// <summary>
	/// Drives a lap from the start line round the waypoints not skipped and back over the line.
	/// </summary>
	static void Lap(int seconds, params int[] skipped)
	{
		// Each drive runs one frame of 1/60 s and wait 1 runs 60 frames. Lap(1) therefore takes 1
		// + 60 + 10 + 1 = 72 frames, the 1.2 s later asserts expect.
		Play("drive 1", "wait " + seconds);
		// Range(2, 10) gives waypoints 2 to 11. Skipping one makes the game charge a cut corner,
		// or, for 11, end no lap.
		foreach (int n in Enumerable.Range(2, 10).Except(skipped))
			Play("drive " + n);
		Play("drive StartCollider");
	}

	static void AssertNear(Vector3 expected, Vector3 actual)
	{
		// Only x and z are compared, and the tolerance applies to their summed distance.
		Assert.True(Math.Abs(expected.x - actual.x) + Math.Abs(expected.z - actual.z) < 0.01, expected + " != " + actual);
	}

	/// <summary>
	/// Counts the lines the AdmobAd stub logged for each interstitial request since the constructor
	/// captured the console.
	/// </summary>
	int Ads() => output.ToString().Split("interstitial ad asked for").Length - 1;

	[Fact]
	public void TitleFirstStartSavesDefaultsAndOpensMenus()
	{
		// Globals is static and survives earlier tests, so the flag is set here to show that the
		// first title start clears it.
		Globals.GPSLoginCancelled = true;
		Play("key JoystickButton0");
		Assert.Equal("TrackSelect", Application.loadedLevelName);
		Assert.All(new[] { 1, 2, 3, 4 }, n => Assert.Equal(10000, PlayerPrefs.GetFloat("Track" + n + "Best")));
		Assert.Equal(1, PlayerPrefs.GetInt("Vehicle"));
		Assert.False(Globals.GPSLoginCancelled);
		Play("click Back", "click Garage");
		Assert.Equal("Garage", Application.loadedLevelName);
		Play("click Exit", "key JoystickButton2");
		Assert.Equal("Garage", Application.loadedLevelName);
		Play("click Exit", "click Play");
		Assert.Equal("TrackSelect", Application.loadedLevelName);
	}

	[Fact]
	public void GraphicsButtonsSetQualityLevels()
	{
		Play("click HighGraphics");
		Assert.Equal(6, QualitySettings.GetQualityLevel());
		Play("click MedGraphics");
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Play("click LowGraphics");
		Assert.Equal(0, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void GarageSavesChosenCarAndSlidesDisplay()
	{
		PlayerPrefs.SetInt("Vehicle", 2);
		Play("click Garage");
		Assert.Equal(1, PlayerPrefs.GetInt("Vehicle"));
		var slider = GameObject.Find("carSlider").transform;
		Play("click MoveLeft", "wait 1");
		Assert.Equal(2, PlayerPrefs.GetInt("Vehicle"));
		Assert.Equal(-8, slider.position.x, 2);
		Play("key JoystickButton0", "wait 1");
		Assert.Equal(1, PlayerPrefs.GetInt("Vehicle"));
		Assert.Equal(0, slider.position.x, 2);
		Play("key JoystickButton2");
		Assert.Equal(2, PlayerPrefs.GetInt("Vehicle"));
		Play("click MoveRight", "click Race");
		Assert.Equal(1, PlayerPrefs.GetInt("Vehicle"));
		Assert.Equal("TrackSelect", Application.loadedLevelName);
		Play("click Garage", "key Escape");
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void TrackSelectShowsSavedBestsAndOpensTracks()
	{
		PlayerPrefs.SetFloat("Track1Best", 83.456f);
		Play("click Play");
		// 83.456 s shows as minutes, seconds and milliseconds: 1 min, 23 s, 456 ms.
		Assert.Equal("Best: 01:23:456", Label("track1Text").text);
		Assert.Equal("Best: --:--", Label("track2Text").text);
		foreach (int n in new[] { 1, 2, 3, 4 })
		{
			Play("click Track" + n);
			Assert.Equal("Level" + n, Application.loadedLevelName);
			Play("click ExitLevel", "click Play");
		}
		Play("click Garage", "click Race", "click Back");
		Assert.Equal("Title", Application.loadedLevelName);
	}

	[Fact]
	public void RaceCountsDownTimesLapsAndChargesCutCorners()
	{
		Play("click Play", "click Track1", "drive StartCollider");
		// Before GO the handbrake is on, so Host.Drive only prints this and runs a frame, and the
		// car keeps the grid spot at z -10 that Scenes.Car gives it.
		Assert.Contains("the handbrake is on", output.ToString());
		var car = GameManager.playerCar.GetComponent<RCCCarControllerV2>();
		var countDown = Label("countDownText");
		Assert.Equal(-10, car.transform.position.z);
		Assert.False(car.engineRunning);
		Play("wait 1");
		Assert.Equal("3", countDown.text);
		Assert.True(car.engineRunning);
		Play("wait 1");
		Assert.Equal("2", countDown.text);
		Play("wait 1");
		Assert.Equal("1", countDown.text);
		Assert.True(car.mobileHandbrake);
		Play("wait 1");
		Assert.Equal("GO", countDown.text);
		Assert.Equal(Color.green, countDown.color);
		Assert.False(car.mobileHandbrake);

		Play("drive StartCollider", "wait 1");
		Assert.Equal("", countDown.text);
		Assert.Equal("1/3", Label("lapCountText").text);
		Assert.Equal("", Label("lapTimerText").text);
		// Going from waypoint 4 to 6 skips waypoint 5, which costs 10 s.
		Play("drive 1", "wait 1", "drive 2", "drive 3", "drive 4", "drive 6");
		Assert.Equal("+ 10secs", Label("cornerCut").text);
		Play("drive 7", "drive 8", "drive 9", "drive 10", "drive 11", "drive StartCollider");
		Assert.Equal("2/3", Label("lapCountText").text);
		// 11.183 fits 71 frames of 1/60 s from drive 1 to the line (1 + 60 + 4 + 6), which is
		// 1.183 s, plus the 10 s charge.
		Assert.Equal("00:11:183", Label("LastLapTime").text);
		Assert.Equal("00:11:183", Label("bestLapText").text);
		Assert.Null(GameObject.Find("cornerCut"));
		Lap(1);
		Assert.Equal("3/3", Label("lapCountText").text);
		Assert.Equal(1.2f, Game.secondLapTime, 3);
		Assert.Equal(Game.secondLapTime, PlayerPrefs.GetFloat("Track1Best"));
		Assert.Equal(Label("LastLapTime").text, Label("bestLapText").text);
	}

	[Fact]
	public void RaceEndShowsLapsAndBestAndAsksForOneAd()
	{
		ToGo("Track2");
		Play("drive StartCollider");
		// By the frame count in Lap, these laps take 2.2, 1.2 and 3.2 s, so the second lap is the
		// best.
		Lap(2);
		Lap(1);
		Lap(3);
		Play("wait 1");
		Assert.NotNull(GameObject.Find("raceEndPanel"));
		Assert.Equal(0.1f, Time.timeScale);
		Assert.Equal(Label("bestEndTimeText").text, Label("secondLapText").text);
		Assert.Equal(Color.green, Label("secondLapText").color);
		Assert.NotEqual(Color.green, Label("firstLapText").color);
		Assert.NotEqual(Color.green, Label("thirdLapText").color);
		Assert.All(new[] { "firstLapText", "thirdLapText" }, name => Assert.NotEqual("", Label(name).text));
		Assert.Equal(1, Ads());
	}

	[Fact]
	public void ChosenCarRaces()
	{
		Play("click Garage", "click MoveLeft", "click Race", "click Track1");
		Assert.Equal("raceCar02", GameManager.playerCar.name);
		Assert.True(GameManager.playerCar.activeSelf);
		// An out-of-range vehicle number still races the first car.
		PlayerPrefs.SetInt("Vehicle", 7);
		Play("click ExitLevel", "click Play", "click Track3");
		Assert.Equal("raceCar01", GameManager.playerCar.name);
	}

	[Fact]
	public void PauseStopsTimeAndLeavingAsksForAds()
	{
		// While paused Time.timeScale is 0, so Engine.Frame advances no game time and the
		// countdown stays at 3.
		Play("click Play", "click Track1", "wait 1", "key Menu", "wait 2");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("3", Label("countDownText").text);
		Play("key Menu");
		Assert.Equal(1, Time.timeScale);
		// With a count of 2 the key is pressed only on the first of the two frames, because Step
		// clears Input.pressed after each frame, so the pause toggles once.
		Play("key Menu 2");
		Assert.Equal(0, Time.timeScale);
		Play("key Menu");
		Play("click Pause");
		Assert.Equal(0, Time.timeScale);
		// Driving from the start line straight to waypoint 2 skips waypoint 1, which shows the
		// corner-cut label.
		Play("click UnPause", "wait 3", "drive StartCollider", "drive 2");
		Assert.Equal(1, Time.timeScale);
		Assert.NotNull(GameObject.Find("cornerCut"));

		var game = Game;
		Play("click Restart");
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.NotSame(game, Game);
		Assert.Null(GameObject.Find("cornerCut"));
		Assert.Equal(1, Ads());
		Play("click ExitLevel");
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.Equal(2, Ads());
	}

	[Fact]
	public void GhostReplaysTheSavedBestLap()
	{
		// Scenes.Car places raceCar01 at this spot.
		var grid = new Vector3(-2, 0, -10);
		ToGo("Track1");
		Assert.Null(GameObject.Find("ghostCar"));
		Play("drive StartCollider");
		Lap(3);
		var ghost = GameObject.Find("ghostCar").transform;
		Assert.Equal(grid, ghost.position);
		// Waypoint 1 sits at angle π/6 on the loop Scenes.Level lays out, about (50, 0, 13.40).
		var firstWayPoint = GameObject.Find("WayPoints").transform.Cast<Transform>().First().position;
		Play("wait 2");
		AssertNear(firstWayPoint, ghost.position);

		// An empty run reads no command and only saves PlayerPrefs to the file. Host.Start then
		// reloads that file, as a new launch of the program would.
		Host.Run(new StringReader(""));
		Host.Start(prefs);
		Play("click Play", "click Track1");
		ghost = GameObject.Find("ghostCar").transform;
		Assert.Equal(grid, ghost.position);
		Play("wait 4");
		Assert.Equal(grid, ghost.position);
		Play("wait 2");
		AssertNear(firstWayPoint, ghost.position);

		Play("click ExitLevel");
		ToGo("Track4");
		Play("drive StartCollider");
		Lap(1);
		Assert.True(PlayerPrefs.GetFloat("Track4Best") < 10000);
		Assert.Null(GameObject.Find("ghostCar"));
	}

	[Fact]
	public void MenuMusicCarriesAcrossMenusOnly()
	{
		// Single throws unless exactly one active Music object is live.
		var music = GameObject.FindGameObjectsWithTag("Music").Single();
		foreach (var button in new[] { "Garage", "Exit", "Play" })
		{
			Play("click " + button);
			Assert.Same(music, GameObject.FindGameObjectsWithTag("Music").Single());
		}
		Play("click Track1");
		Assert.Empty(GameObject.FindGameObjectsWithTag("Music"));
	}

	[Fact]
	public void ExitGameEndsTheProgram()
	{
		// Host.Run stops reading once quit is asked, so click Play never runs. It still saves
		// PlayerPrefs, which creates the file.
		Host.Run(new StringReader("click ExitGame\nclick Play\n"));
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.True(File.Exists(prefs));
		Host.Start(prefs);
		Host.Run(new StringReader("click Play\nclick Track1\nclick ExitGame\nclick ExitLevel\n"));
		Assert.Equal("Level1", Application.loadedLevelName);
	}

	[Fact]
	public void SkippingTwoWaypointsCostsTwentySeconds()
	{
		ToGo("Track1");
		// Going from waypoint 1 to 4 skips 2 and 3, at 10 s each.
		Play("drive StartCollider", "drive 1", "drive 4");
		Assert.Equal("+ 20secs", Label("cornerCut").text);
	}

	[Fact]
	public void StartLineBeforeTheLastWaypointEndsNoLap()
	{
		ToGo("Track1");
		Play("drive StartCollider", "drive StartCollider");
		Assert.Equal("1/3", Label("lapCountText").text);
		Assert.Equal("", Label("LastLapTime").text);
		// This lap skips waypoint 11, so crossing the line counts no lap.
		Lap(1, 11);
		Assert.Equal("1/3", Label("lapCountText").text);
		Assert.Equal("", Label("LastLapTime").text);
	}

	[Fact]
	public void SlowerLapKeepsTheSavedBest()
	{
		ToGo("Track1");
		Play("drive StartCollider");
		Lap(1);
		string best = Label("bestLapText").text;
		// Lap(2) takes 132 frames, or 2.2 s, which is slower than the 1.2 s lap, so the saved best
		// and its label stay.
		Lap(2);
		Assert.Equal(Game.firstLapTime, PlayerPrefs.GetFloat("Track1Best"));
		Assert.Equal(best, Label("bestLapText").text);
		Assert.NotEqual(best, Label("LastLapTime").text);
	}
}
