// The start: hands the scenes to the engine stand-in, loads scene 0, and runs frames from commands
// typed one a line (click, key, wait, drive, show). It holds no game logic of its own.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	const float FrameLength = 1f / 60;
	static GameObject trigger;

	public static void Main()
	{
		Start("PlayerPrefs.txt");
		Run(Console.In);
	}

	public static void Start(string prefsFile)
	{
		Engine.Start(Scenes.All(), prefsFile);
	}

	/// <summary>
	/// Runs commands until the input ends or the game quits, then writes the PlayerPrefs file.
	/// </summary>
	public static void Run(TextReader input)
	{
		string line;
		while (!Engine.quitRequested && (line = input.ReadLine()) != null)
			Command(line);
		PlayerPrefs.Save();
	}

	public static void Command(string line)
	{
		var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : "";
		string name = words.Length > 1 ? words[1] : "";
		int frames = words.Length > 2 && int.TryParse(words[2], out int count) ? count : 1;
		if (verb == "click")
			Click(name);
		else if (verb == "key" && Enum.TryParse(name, out KeyCode key) && Enum.IsDefined(key))
		{
			Input.pressed.Add(key);
			for (int n = frames; n > 0; n--)
				Step(key);
		}
		else if (verb == "wait" && float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
			for (int n = (int)Math.Round(seconds / FrameLength); n > 0 && !Engine.quitRequested; n--)
				Engine.Frame(FrameLength);
		else if (verb == "drive")
			Drive(name);
		else if (verb == "show")
			Show();
		else if (verb != "")
			Console.WriteLine("unknown command: " + line.Trim());
	}

	static void Click(string handler)
	{
		var behaviour = Engine.Live().SelectMany(go => go.GetComponents<MonoBehaviour>())
			.FirstOrDefault(b => b.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes) != null);
		if (behaviour == null)
		{
			Console.WriteLine("no button for " + handler + " in " + Application.loadedLevelName);
			return;
		}
		Engine.Call(behaviour, handler, null);
		Step();
	}

	/// <summary>
	/// Moves the player car onto a trigger, sending the trigger messages the physics engine would.
	/// </summary>
	static void Drive(string name)
	{
		var car = GameManager.playerCar;
		var target = car ? Trigger(name) : null;
		if (target == null)
		{
			Console.WriteLine("no trigger " + name + " to drive onto");
			return;
		}
		if (car.GetComponent<RCCCarControllerV2>().mobileHandbrake)
			Console.WriteLine("the handbrake is on: the car does not move");
		else
		{
			if (trigger && trigger.activeSelf)
				car.SendMessage("OnTriggerExit", trigger.GetComponent<Collider>());
			if (target.activeSelf)
				car.SendMessage("OnTriggerEnter", target.GetComponent<Collider>());
			car.transform.position = target.transform.position;
			trigger = target;
		}
		Step();
	}

	/// <summary>
	/// Runs one frame, with a key held if one is given, and where it ends in a scene load, the new
	/// scene's first frame too, so that the screen shows the scene as it opens. A key pressed for
	/// this frame counts as down on it alone.
	/// </summary>
	static void Step(KeyCode? key = null)
	{
		if (key != null)
			Input.held.Add(key.Value);
		bool loaded = Engine.Frame(FrameLength);
		Input.held.Clear();
		Input.pressed.Clear();
		if (loaded)
			Engine.Frame(FrameLength);
	}

	static GameObject Trigger(string name)
	{
		if (name == "StartCollider")
			return GameObject.Find(name);
		foreach (Transform wayPoint in GameObject.Find("WayPoints").transform)
			if (wayPoint.name == name)
				return wayPoint.gameObject;
		return null;
	}

	static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName + ", timeScale " + Time.timeScale.ToString(CultureInfo.InvariantCulture)
			+ ", quality " + QualitySettings.GetQualityLevel());
		foreach (var go in Engine.Live().Where(go => go.activeSelf))
		{
			Console.WriteLine("  " + go.name + " " + go.transform.position);
			foreach (var text in go.GetComponents<Text>())
				Console.WriteLine("    text \"" + text.text + "\" " + text.color);
		}
	}
}
