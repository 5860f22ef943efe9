// Stands in for UnityEngine's runtime services: Time, Screen, Input, Application, PlayerPrefs, Resources, ScreenCapture, Camera.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed defaults that tests may set; in Unity width and height are read-only and report
		/// the real display.
		/// </summary>
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static float dpi { get; set; } = 480;
	}

	// The player sets mousePosition (screen px) and mouseHeld; the button edges are taken each frame.
	public static class Input
	{
		static bool _wasHeld, _down, _up;

		public static Vector3 mousePosition { get; set; }
		public static bool mouseHeld { get; set; }

		internal static void Frame()
		{
			_down = mouseHeld && !_wasHeld;
			_up = !mouseHeld && _wasHeld;
			_wasHeld = mouseHeld;
		}

		internal static void Clear()
		{
			mousePosition = Vector3.zero;
			mouseHeld = _wasHeld = _down = _up = false;
		}

		/// <summary>
		/// Only button 0 responds here; Unity reports the other mouse buttons as well.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && _down;
		public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
		public static bool GetMouseButtonUp(int button) => button == 0 && _up;
	}

	public static class Application
	{
		static string _persistentDataPath = Path.Combine(Path.GetTempPath(), "WordSearch");

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(_persistentDataPath);
				return _persistentDataPath;
			}
			set => _persistentDataPath = value;
		}

		/// <summary>
		/// Prints the address instead of opening it, as Unity's OpenURL does.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
	}

	// Kept as JSON in persistentDataPath/PlayerPrefs.json, written by Save, read again when the path changes.
	public static class PlayerPrefs
	{
		static string _file;
		static Dictionary<string, string> _values;

		internal static void Clear()
		{
			_file = null;
			_values = null;
		}

		static Dictionary<string, string> Values
		{
			get
			{
				var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (file != _file)
				{
					_file = file;
					_values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return _values;
			}
		}

		static string Get(string key) => Values.TryGetValue(key, out var v) ? v : null;

		static void Set(string key, string value) => Values[key] = value;

		public static int GetInt(string key, int defaultValue = 0) => Get(key) is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;
		public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, value);
		public static void Save() => File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values));
	}

	public static class Resources
	{
		// The path has no extension and is relative to <program folder>/Resources.
		public static T Load<T>(string path) where T : Object
		{
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			var files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
			// Only TextAsset loads here, from the first file whose name matches; Unity loads other
			// asset types too.
			if (files.Length == 0 || typeof(T) != typeof(TextAsset))
				return null;
			return (T)(Object)new TextAsset(File.ReadAllBytes(files[0])) { name = Path.GetFileName(path) };
		}
	}

	public static class ScreenCapture
	{
		// Writes a blank 1x1 PNG; a relative path is under persistentDataPath, as on a phone.
		public static void CaptureScreenshot(string filename) =>
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename),
				Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
	}

	// Orthographic, at the origin, looking down z; screen (0, 0) is the bottom-left corner.
	public class Camera : Behaviour
	{
		public static Camera main { get; set; }

		public float orthographicSize { get; set; } = 5f;
		public float aspect => (float)Screen.width / Screen.height;

		void Awake() => main = this;

		public Vector3 ScreenToWorldPoint(Vector3 p) =>
			new Vector3((p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect, (p.y / Screen.height - 0.5f) * 2f * orthographicSize, p.z);

		public Vector3 WorldToScreenPoint(Vector3 p) =>
			new Vector3((p.x / (2f * orthographicSize * aspect) + 0.5f) * Screen.width, (p.y / (2f * orthographicSize) + 0.5f) * Screen.height, p.z);
	}
}
