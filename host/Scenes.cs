// The start's part of what Unity's scene files would hold: each scene's objects, built in code with
// their fields wired, in build order. Blank placeholders stand where the scenes hold art.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	public static List<(string name, Action build)> All()
	{
		return new List<(string, Action)>
		{
			("Title", Title),
			("Garage", Garage),
			("TrackSelect", TrackSelect),
			("Level1", Level),
			("Level2", Level),
			("Level3", Level),
			("Level4", Level),
		};
	}

	static void Title()
	{
		Wire(new GameObject("TitleManager").AddComponent<TitleManager>());
		var music = new GameObject("Music");
		music.tag = "Music";
		music.AddComponent<MusicLooper>();
		new GameObject("Globals").AddComponent<Globals>();
	}

	static void Garage()
	{
		var garage = new GameObject("GarageScript").AddComponent<GarageScript>();
		garage.carSlider = new GameObject("carSlider").transform;
		garage.step = 10;
	}

	static void TrackSelect()
	{
		Wire(new GameObject("TrackManager").AddComponent<TrackManager>());
	}

	static void Level()
	{
		var game = new GameObject("GameManager").AddComponent<GameManager>();
		game.raceCar01 = Car("raceCar01", -2);
		game.raceCar02 = Car("raceCar02", 2);
		game.raceCam = new GameObject("raceCam");
		game.raceCam.AddComponent<RCCCarCamera>().enabled = false;
		game.cornerCut = new GameObject("cornerCut");
		game.cornerCutText = game.cornerCut.AddComponent<Text>();
		Wire(game);
		game.raceEndPanel.SetActive(false);

		var start = new GameObject("StartCollider");
		start.tag = "StartCollider";
		start.AddComponent<Collider>();
		var wayPoints = new GameObject("WayPoints").transform;
		for (int n = 1; n <= 11; n++)
		{
			var wayPoint = new GameObject(n.ToString());
			wayPoint.tag = "Waypoint";
			wayPoint.AddComponent<Collider>();
			wayPoint.transform.parent = wayPoints;
			// Around a loop of radius 100 that passes the start line at the origin.
			double angle = n * Math.PI / 6;
			wayPoint.transform.position = new Vector3((float)(100 * Math.Sin(angle)), 0, (float)(100 - 100 * Math.Cos(angle)));
		}

		var ghost = new GameObject("GhostCar").AddComponent<GhostCar>();
		ghost.ghostCar = new GameObject("ghostCar").transform;
		ghost.ghostCarOn = true;
		ghost.lerpTime = 0.5f;
	}

	static GameObject Car(string name, float x)
	{
		var car = new GameObject(name);
		car.AddComponent<RCCCarControllerV2>();
		car.AddComponent<PlayerManager>().enabled = false;
		car.AddComponent<Collider>();
		car.transform.position = new Vector3(x, 0, -10);
		car.SetActive(false);
		return car;
	}

	/// <summary>
	/// Gives each Text or GameObject field still empty an object of its own, named after the field.
	/// </summary>
	static void Wire(MonoBehaviour behaviour)
	{
		foreach (var field in behaviour.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (field.GetValue(behaviour) == null && field.FieldType == typeof(Text))
				field.SetValue(behaviour, new GameObject(field.Name).AddComponent<Text>());
			else if (field.GetValue(behaviour) == null && field.FieldType == typeof(GameObject))
				field.SetValue(behaviour, new GameObject(field.Name));
	}
}
