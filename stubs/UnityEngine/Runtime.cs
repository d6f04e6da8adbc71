// Stand-in for the Unity engine's static services: time, input, random numbers, saved prefs, the
// log, the platform, scenes and Android calls. What a device would show or do is printed as one
// line through Debug.Log. Written from the scripts' calls and Unity's documented behaviour.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Random starts from seed 1 here, so every process draws the same sequence until InitState is
	/// called, while Unity starts from a seed that varies between runs.
	/// </summary>
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get { return (float)Engine.time; } }
		public static float realtimeSinceStartup { get { return (float)Engine.realtime; } }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>The pointer is the mouse's left button ("Fire1") and the first touch at once.</summary>
	public static class Input
	{
		static bool held, down, up, moved;
		static KeyCode key;

		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Only "Fire1" is known here and any other name gives false, whereas Unity throws an
		/// ArgumentException for a button that is not set up.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && down; }
		public static bool GetButton(string buttonName) { return buttonName == "Fire1" && held; }
		public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" && up; }
		public static bool GetKeyDown(KeyCode k) { return k != KeyCode.None && key == k; }

		public static Touch[] touches
		{
			get
			{
				if (!held && !up) return new Touch[0];
				TouchPhase phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Stationary;
				return new[] { new Touch { position = mousePosition, phase = phase } };
			}
		}

		// Set by the host for the next frame.
		public static void Press(float x, float y) { held = down = true; mousePosition = new Vector3(x, y, 0); }
		public static void Move(float x, float y) { moved = true; mousePosition = new Vector3(x, y, 0); }
		public static void Release() { held = false; up = true; }
		public static void PressKey(KeyCode k) { key = k; }

		internal static void EndFrame() { down = up = moved = false; key = KeyCode.None; }
		internal static void Reset() { EndFrame(); held = false; mousePosition = Vector3.zero; }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280 by 720, while Unity reports the real screen or window.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Random
	{
		static System.Random rng = new System.Random(1);
		public static void InitState(int seed) { rng = new System.Random(seed); }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return System.Math.Abs(f); }
	}

	/// <summary>Kept for the process; Load and Save use a file that the host names.</summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }

		// Host-facing: every entry, sorted by key.
		public static IEnumerable<KeyValuePair<string, object>> All { get { return values.OrderBy(p => p.Key, System.StringComparer.Ordinal); } }

		public static void Load(string path)
		{
			file = path;
			if (!File.Exists(path)) return;
			foreach (string[] f in File.ReadAllLines(path).Select(l => l.Split('\t', 3)).Where(f => f.Length == 3))
				values[f[0]] = f[1] == "i" ? int.Parse(f[2]) : f[1] == "f" ? float.Parse(f[2], System.Globalization.CultureInfo.InvariantCulture) : (object)f[2];
		}

		public static void Save()
		{
			// Without an earlier Load nothing is written, unlike Unity, which keeps prefs in the
			// platform's own storage.
			if (file == null) return;
			File.WriteAllLines(file, values.Select(p => p.Key + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t"
				+ System.Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture)));
		}
	}

	public static class Debug
	{
		public static void Log(object message) { System.Console.WriteLine(message); }
	}

	public enum RuntimePlatform { LinuxEditor = 16, Android = 11 }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool isEditor;
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game");

		public static void Quit() { Engine.quitRequested = true; Debug.Log("Application.Quit"); }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		/// <summary>
		/// No image file is written here, while Unity saves a PNG under that name.
		/// </summary>
		public static void CaptureScreenshot(string filename) { Debug.Log("Screenshot: " + filename); }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Host"; } }
	}

	public class HideInInspector : System.Attribute
	{
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame
	{
	}

	public class AsyncOperation
	{
		internal string sceneName;
		public bool allowSceneActivation = true;
	}

	/// <summary>No Java runs here: each call is printed with its arguments.</summary>
	public class AndroidJavaObject
	{
		protected readonly string className;
		internal AndroidJavaObject(string className) { this.className = className; }

		public void Call(string methodName, params object[] args)
		{
			Debug.Log("Android: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			Call(methodName, args);
			// No Java method runs, so any result type other than AndroidJavaObject comes back as
			// its default value.
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className) : default(T);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>A scene changes at the end of the frame, by the builder that the host registered.</summary>
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation { sceneName = sceneName };
			Engine.loads.Add(op);
			return op;
		}
	}
}

namespace UnityEngine.UI
{
	// FlashScript names Unity's UI namespace and uses nothing from it.
	internal static class Unused
	{
	}
}
