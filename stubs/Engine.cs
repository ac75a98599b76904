// Stand-in for the Unity engine's runtime, only as far as the game's scripts rely on it: scenes in
// build order, loading them, and frames that run Start, Update, InvokeRepeating and Destroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Repeat
		{
			public MonoBehaviour behaviour;
			public string method;
			public float due;
			public float rate;
		}

		internal static List<(string name, Action build)> scenes;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
		internal static readonly List<Repeat> invokes = new List<Repeat>();
		internal static int? pendingLoad;
		public static bool quitRequested;

		/// <summary>
		/// Takes the scenes in build order, each a name and a builder of its objects, reads the
		/// PlayerPrefs file and loads scene 0.
		/// </summary>
		public static void Start(List<(string name, Action build)> buildScenes, string prefsFile)
		{
			scenes = buildScenes;
			foreach (var go in Live())
				Remove(go);
			invokes.Clear();
			destroyQueue.Clear();
			Time.timeScale = 1;
			Time.time = 0;
			quitRequested = false;
			PlayerPrefs.Load(prefsFile);
			pendingLoad = 0;
			EndFrame();
		}

		public static IEnumerable<GameObject> Live()
		{
			return objects.Where(go => !go.destroyed).ToList();
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			return Live().Where(go => go.activeSelf).SelectMany(go => go.components.OfType<MonoBehaviour>())
				.Where(b => b.enabled).ToList();
		}

		/// <summary>
		/// Runs one frame; tells whether a scene was loaded when it ended.
		/// </summary>
		public static bool Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> starting;
			while ((starting = Running().Where(b => !b.started).ToList()).Count > 0)
				foreach (var behaviour in starting)
				{
					behaviour.started = true;
					Call(behaviour, "Start", null);
				}
			foreach (var behaviour in Running())
				if (behaviour.started)
					Call(behaviour, "Update", null);
			foreach (var repeat in invokes.ToList())
				if (repeat.due <= Time.time && invokes.Contains(repeat))
				{
					repeat.due += repeat.rate;
					Call(repeat.behaviour, repeat.method, null);
				}
			return EndFrame();
		}

		static bool EndFrame()
		{
			bool loaded = pendingLoad != null;
			while (destroyQueue.Count > 0 || pendingLoad != null)
			{
				foreach (var go in destroyQueue.ToList())
					Remove(go);
				destroyQueue.Clear();
				if (pendingLoad is int index)
				{
					pendingLoad = null;
					foreach (var go in Live().Where(go => !go.keepOnLoad))
						Remove(go);
					Application.loadedLevel = index;
					Application.loadedLevelName = scenes[index].name;
					int first = objects.Count;
					scenes[index].build();
					foreach (var go in objects.Skip(first).Where(go => go.activeSelf).ToList())
						foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToList())
							Call(behaviour, "Awake", null);
				}
			}
			return loaded;
		}

		static void Remove(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			invokes.RemoveAll(r => r.behaviour.gameObject == go);
			foreach (var component in go.components)
				component.destroyed = true;
			foreach (Transform child in go.transform)
				Remove(child.gameObject);
		}

		/// <summary>
		/// Calls a script's method by name, public or not, as the engine does; an exception it throws
		/// is logged and the frame goes on.
		/// </summary>
		public static void Call(MonoBehaviour behaviour, string methodName, object value)
		{
			var method = behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
			if (method == null)
				return;
			try
			{
				method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException);
			}
		}
	}
}
