// Stand-in for the Unity engine (UnityEngine): time, input, screen, application, PlayerPrefs, Debug, Resources and
// the handheld movie player. Time, input and screen are driven by the host through Engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		static float levelStart;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeSinceLevelLoad { get { return time - levelStart; } }
		internal static void Reset() { time = 0; deltaTime = 0; levelStart = 0; }
		internal static void Advance(float dt) { deltaTime = dt; time += deltaTime; }
		internal static void LevelLoaded() { levelStart = time; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	/// <summary>
	/// Only these five keys exist, and their numeric values are not Unity's, so casts between
	/// KeyCode and int give other results.
	/// </summary>
	public enum KeyCode { Plus, Minus, KeypadPlus, KeypadMinus, A }

	public static class Input
	{
		static Touch[] touchArray = new Touch[0];
		static Touch[] nextTouches = new Touch[0];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static bool mouseBefore;

		public static Touch[] touches { get { return (Touch[])touchArray.Clone(); } }
		public static int touchCount { get { return touchArray.Length; } }
		public static Vector3 mousePosition { get; private set; }
		// the first touch also drives the left mouse button, as Unity's simulateMouseWithTouches does
		static bool MouseHeld { get { return touchArray.Length > 0 && touchArray[0].phase != TouchPhase.Ended; } }
		public static bool GetMouseButton(int button) { return button == 0 && MouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && MouseHeld && !mouseBefore; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !MouseHeld && mouseBefore; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysBefore.Contains(key); }
		/// <summary>
		/// An axis that was never set gives 0 here, unlike Unity, which throws ArgumentException
		/// for an axis not set up in the input settings.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }

		internal static void Reset()
		{
			touchArray = new Touch[0]; nextTouches = new Touch[0];
			keys.Clear(); keysBefore.Clear(); axes.Clear();
			mouseBefore = false; mousePosition = Vector3.zero;
		}
		internal static void SetTouch(Vector2 p, TouchPhase phase) { SetTouches(new[] { p }, phase); }
		internal static void SetTouches(Vector2[] points, TouchPhase phase)
		{
			nextTouches = points.Select(p => new Touch { position = p, phase = phase }).ToArray();
		}
		internal static void ClearTouches() { nextTouches = new Touch[0]; }
		internal static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		internal static void SetAxis(string axis, float value) { axes[axis] = value; }
		internal static void BeginFrame()
		{
			touchArray = nextTouches;
			foreach (Touch t in touchArray) mousePosition = t.position;
		}
		internal static void EndFrame()
		{
			keysBefore.Clear(); keysBefore.UnionWith(keys); mouseBefore = MouseHeld;
			// a touch that began is stationary on the next frame unless the host moves it
			nextTouches = touchArray.Where(t => t.phase != TouchPhase.Ended)
				.Select(t => { t.phase = TouchPhase.Stationary; return t; }).ToArray();
		}
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}

	public enum SystemLanguage { Danish, English }

	public class AsyncOperation : YieldInstruction
	{
		internal string level;
		public bool isDone { get { return Application.loadedLevelName == level; } }
	}

	public static class Application
	{
		static string dataPath = Path.Combine(Path.GetTempPath(), "raidcraft-data");
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; }
		}
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// Left unset, this reads Danish, the enum's default value, rather than the device language
		/// as in Unity.
		/// </summary>
		public static SystemLanguage systemLanguage { get; set; }
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		public static AsyncOperation LoadLevelAsync(string name) { Engine.RequestLevel(name); return new AsyncOperation { level = name }; }
		public static void Quit() { Engine.QuitCount++; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(file))
						foreach (string line in File.ReadAllLines(file))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
				}
				return values;
			}
		}
		internal static void Unload() { values = null; }
		public static void Save() { File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + p.Value)); }
		/// <summary>
		/// Every change is written to the file at once here, unlike Unity, which keeps changes in
		/// memory until Save or quit.
		/// </summary>
		static void Set(string key, string v) { Values[key] = v; Save(); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		/// <summary>
		/// Line breaks become spaces because each pair is one line of the file. Unity stores the
		/// string unchanged.
		/// </summary>
		public static void SetString(string key, string value) { Set(key, value.Replace("\n", " ")); }
		public static int GetInt(string key, int defaultValue = 0) { string v; int r; return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
	}

	public static class Debug
	{
		static void Write(string kind, object message)
		{
			string line = kind + (message == null ? "Null" : message.ToString());
			Engine.Log.Add(line);
			if (!Engine.Quiet) Console.WriteLine(line);
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
	}

	public static class LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Interactable" };
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}

	/// <summary>Missing art: every load gives a blank placeholder of the asked type, named after the path.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>
		/// Unity returns null for a path without an asset, and this never does.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			Object o;
			if (loaded.TryGetValue(key, out o) && o) return o;
			if (type == typeof(GameObject) || type == typeof(Object)) o = Engine.Prefab(path);
			else if (typeof(Component).IsAssignableFrom(type)) o = Engine.Prefab(path).AddComponent(type);
			else if (type == typeof(AudioClip)) o = AudioClip.Create(path, 44100, 1, 44100, false);
			else o = (Object)Activator.CreateInstance(type, true);
			o.name = path.Substring(path.LastIndexOf('/') + 1);
			loaded[key] = o;
			return o;
		}
	}

	public enum FullScreenMovieControlMode { CancelOnInput }

	/// <summary>The device's movie player: nothing to show here, it returns at once.</summary>
	public static class Handheld
	{
		public static string lastMovie;
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			lastMovie = path;
			return true;
		}
	}
}
