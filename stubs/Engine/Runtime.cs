// Stand-in for the Unity engine's static services (UnityEngine namespace): Time, Input (set by
// the host each frame), Screen, PlayerPrefs kept in a file, Application, Debug, Physics ray
// tests against BoxColliders, Resources, RenderSettings and AudioSettings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		/// <summary>
		/// Time.time and deltaTime are plain fields that the host can set, whereas in Unity they
		/// are read-only values measured by the engine.
		/// </summary>
		public static float deltaTime = 1f / 60f;
		public static float timeScale = 1f;
		public static int frameCount { get { return Engine.FrameCount; } }
	}

	public struct Touch
	{
		public Vector2 deltaPosition;
		public float deltaTime;
	}

	/// Input as the host sets it: keys and buttons pressed or released this frame, the mouse,
	/// touches, axes and the characters typed this frame. Down/up flags and axes last one frame.
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<string> buttonsDown = new HashSet<string>();
		public static Vector3 mousePosition;
		public static string inputString = "";
		public static Touch[] touches = new Touch[0];

		public static void PressKey(KeyCode k) { if (held.Add(k)) down.Add(k); }
		public static void ReleaseKey(KeyCode k) { if (held.Remove(k)) up.Add(k); }
		public static void PressMouse(int button) { if (!mouseHeld[button]) mouseDown[button] = true; mouseHeld[button] = true; }
		public static void ReleaseMouse(int button) { if (mouseHeld[button]) mouseUp[button] = true; mouseHeld[button] = false; }
		public static void PressButton(string name) { buttonsDown.Add(name); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void EndFrame()
		{
			down.Clear(); up.Clear(); buttonsDown.Clear();
			for (int i = 0; i < 3; i++) { mouseDown[i] = mouseUp[i] = false; }
			inputString = "";
			axes.Clear();
		}
		internal static void Reset()
		{
			held.Clear(); EndFrame();
			for (int i = 0; i < 3; i++) mouseHeld[i] = false;
			touches = new Touch[0]; mousePosition = Vector3.zero;
		}

		public static bool GetKey(KeyCode k) { return held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
		public static bool GetMouseButton(int b) { return mouseHeld[b]; }
		public static bool GetMouseButtonDown(int b) { return mouseDown[b]; }
		public static bool GetMouseButtonUp(int b) { return mouseUp[b]; }
		public static bool anyKey { get { return held.Count > 0 || mouseHeld.Any(m => m); } }
		/// <summary>
		/// An axis with no value this frame gives 0 here, whereas Unity throws an ArgumentException
		/// for an axis name that is not set up.
		/// </summary>
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
		/// <summary>
		/// An unknown button name gives false here, whereas Unity throws.
		/// </summary>
		public static bool GetButtonDown(string name) { return buttonsDown.Contains(name); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed starting values, whereas Unity reports the actual screen size.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
		public static bool fullScreen;
		public static int sleepTimeout;
		public static float dpi = 96f;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android, OSXEditor, WindowsEditor }

	public static class Application
	{
		internal static bool quitting;
		public static int targetFrameRate = -1;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static List<string> OpenedURLs = new List<string>();
		public static string persistentDataPath
		{
			get
			{
				string home = Environment.GetEnvironmentVariable("HOME") ?? Path.GetTempPath();
				string p = Path.Combine(home, ".local", "share", "unity3d", "app");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		// The engine hands the address to the desktop; the stand-in logs it.
		public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("OpenURL " + url); }
	}

	public static class Debug
	{
		public static List<string> Lines = new List<string>();
		public static bool Echo;
		public static void Log(object message)
		{
			string s = message == null ? "Null" : message.ToString();
			Lines.Add(s);
			if (Echo) Console.WriteLine(s);
		}
		/// <summary>
		/// This is logged as an ordinary line with an "Error: " prefix, whereas Unity logs it at
		/// error level.
		/// </summary>
		public static void LogError(object message) { Log("Error: " + message); }
		public static void LogException(Exception e) { Log("Exception: " + e); }
		/// <summary>
		/// This draws nothing, whereas Unity draws the ray in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}

	/// Saved in a file under persistentDataPath, so a later start reads what an earlier one saved.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
					}
				return values;
			}
		}
		/// Forgets what is held in memory, so the next read comes from the file (a new start).
		public static void Reload() { values = null; }
		/// <summary>
		/// Each setter rewrites the whole file at once, whereas Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int v) { Values[key] = "i" + v.ToString(CultureInfo.InvariantCulture); Save(); }
		public static void SetFloat(string key, float v) { Values[key] = "f" + v.ToString("R", CultureInfo.InvariantCulture); Save(); }
		public static void SetString(string key, string v) { Values[key] = "s" + v; Save(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def)
		{
			string v;
			int r;
			return Values.TryGetValue(key, out v) && v[0] == 'i' && int.TryParse(v.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : def;
		}
		public static float GetFloat(string key, float def)
		{
			string v;
			float r;
			return Values.TryGetValue(key, out v) && v[0] == 'f' && float.TryParse(v.Substring(1), NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : def;
		}
		public static string GetString(string key, string def)
		{
			string v;
			return Values.TryGetValue(key, out v) && v[0] == 's' ? v.Substring(1) : def;
		}
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			RaycastHit[] all = RaycastAll(ray, distance, layerMask);
			hit = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}
		/// Ray test against the boxes of enabled BoxColliders on active objects, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject go in Engine.Objects.ToArray())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.components)
				{
					BoxCollider box = c as BoxCollider;
					if (box == null || !box.enabled) continue;
					float t;
					// The hit normal is the reversed ray direction here, not the normal of the box
					// face that Unity reports.
					if (box.Intersect(ray, out t) && t <= distance)
						hits.Add(new RaycastHit { collider = box, distance = t, point = ray.GetPoint(t), normal = -ray.direction });
				}
			}
			// Hits are sorted by distance here, whereas Unity's RaycastAll returns them in no
			// defined order.
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}

	public static class Resources
	{
		public static Dictionary<string, Object> Assets = new Dictionary<string, Object>();
		/// <summary>
		/// Only the Assets dictionary is searched, by exact path, whereas Unity loads from the
		/// project's Resources folders.
		/// </summary>
		public static Object Load(string path) { Object o; return Assets.TryGetValue(path, out o) ? o : null; }
		public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
		/// <summary>
		/// This does nothing, whereas Unity's UnloadUnusedAssets frees assets that are no longer
		/// referenced.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class RenderSettings
	{
		public static Color ambientLight = Color.grey;
	}

	public static class AudioSettings
	{
		public static int outputSampleRate = 44100;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Delete = 127, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310,
		Mouse0 = 323, Mouse1, Mouse2,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
		JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
		JoystickButton18, JoystickButton19
	}
}
