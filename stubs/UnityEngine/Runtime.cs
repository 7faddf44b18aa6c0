// Stand-in for the engine: time, input, the application, logging, the screen, immediate-mode
// buttons, saved preferences and the attributes that the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Time {
		internal static double now;
		internal static float frameDelta;
		internal static bool inFixedStep;

		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;

		/// <summary>
		/// Scaled game time; it stands still while timeScale is 0.
		/// </summary>
		public static float time {
			get { return (float)now; }
		}

		public static float deltaTime {
			get { return inFixedStep ? fixedDeltaTime : frameDelta; }
		}

		internal static void Reset() {
			now = 0;
			frameDelta = 0;
			inFixedStep = false;
			timeScale = 1;
		}
	}

	public enum KeyCode { None, Escape, W }

	/// <summary>
	/// The host sets what is held and pressed before each frame; key presses last one frame.
	/// </summary>
	public static class Input {
		static readonly HashSet<string> keysDown = new HashSet<string>();

		public static int touchCount { get; set; }
		public static bool mouseHeld { get; set; }

		public static void PressKey(string key) {
			keysDown.Add(key.ToLowerInvariant());
		}

		public static bool GetKeyDown(KeyCode key) {
			return GetKeyDown(key.ToString());
		}

		public static bool GetKeyDown(string name) {
			return keysDown.Contains(name.ToLowerInvariant());
		}

		public static bool GetMouseButton(int button) {
			return button == 0 && mouseHeld;
		}

		internal static void EndFrame() {
			keysDown.Clear();
		}

		internal static void Reset() {
			keysDown.Clear();
			touchCount = 0;
			mouseHeld = false;
		}
	}

	public static class Application {
		public static int targetFrameRate;

		/// <summary>
		/// Set by Quit; the host ends on it.
		/// </summary>
		public static bool quitRequested { get; private set; }

		public static void Quit() {
			quitRequested = true;
		}

		internal static void Reset() {
			quitRequested = false;
		}
	}

	public static class Debug {
		/// <summary>
		/// A debug build, as in the editor, unless a test makes it a release build.
		/// </summary>
		public static bool isDebugBuild { get; set; } = true;

		public static void Log(object message) {
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message) {
			Console.Error.WriteLine("Error: " + message);
		}
	}

	public static class Screen {
		public static int width = 1920;
		public static int height = 1080;
	}

	/// <summary>
	/// A button returns true once in the frame after the host has clicked the button with its text.
	/// </summary>
	public static class GUI {
		static string clicked;

		public static void Click(string text) {
			clicked = text;
		}

		public static bool Button(Rect position, string text) {
			if (clicked != text) {
				return false;
			}
			clicked = null;
			return true;
		}

		internal static void Reset() {
			clicked = null;
		}
	}

	/// <summary>
	/// Kept in a file whose path the host sets, one key and value a line.
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, int> values;
		static string file = "prefs.txt";

		public static string path {
			get { return file; }
			set { file = value; values = null; }
		}

		static Dictionary<string, int> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, int>();
					if (File.Exists(file)) {
						foreach (string line in File.ReadAllLines(file)) {
							string[] parts = line.Split('\t');
							values[parts[0]] = int.Parse(parts[1]);
						}
					}
				}
				return values;
			}
		}

		public static void SetInt(string key, int value) {
			Values[key] = value;
		}

		public static int GetInt(string key, int defaultValue = 0) {
			return Values.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static bool HasKey(string key) {
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key) {
			Values.Remove(key);
		}

		public static void Save() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in Values) {
				lines.Add(pair.Key + "\t" + pair.Value);
			}
			File.WriteAllLines(file, lines);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public RequireComponent(Type type) {
		}
	}
}
