// Stand-in for the Unity engine (which does not run here): time, input set by the host, PlayerPrefs in
// memory or in a file the host names, the log, and the editor's gizmos and GUI labels, recorded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
	}

	public enum KeyCode
	{
		None,
		Escape,
		Menu,
	}

	/// <summary>The host sets input; button and key downs last one frame, axes hold their value.</summary>
	public static class Input
	{
		static readonly HashSet<string> buttonsDown = new HashSet<string>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0; }

		public static void PressButton(string buttonName) { buttonsDown.Add(buttonName); }
		public static void PressKey(KeyCode key) { keysDown.Add(key); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		internal static void EndFrame()
		{
			buttonsDown.Clear();
			keysDown.Clear();
		}

		internal static void Clear()
		{
			EndFrame();
			axes.Clear();
		}
	}

	/// <summary>Kept in memory; with a file set (UseFile) each change is written to it.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
		static string file;

		public static void UseFile(string path)
		{
			file = path;
			values = path != null && File.Exists(path)
				? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
				: new Dictionary<string, JsonElement>();
		}

		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static void DeleteKey(string key)
		{
			values.Remove(key);
			Save();
		}

		public static void Save()
		{
			if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values));
		}

		static void Set(string key, object value)
		{
			values[key] = JsonSerializer.SerializeToElement(value);
			Save();
		}
	}

	/// <summary>Messages go to standard error, exceptions with their stack.</summary>
	public static class Debug
	{
		public static readonly List<Exception> exceptions = new List<Exception>();
		public static bool quiet;

		public static void Log(object message) { Write(message); }

		public static void LogException(Exception exception)
		{
			exceptions.Add(exception);
			Console.Error.WriteLine(exception);
		}

		static void Write(object message)
		{
			if (!quiet) Console.Error.WriteLine(message);
		}
	}

	/// <summary>Records what the editor would draw.</summary>
	public static class Gizmos
	{
		public static readonly List<(string shape, Vector3 center, Vector3 size, Color color)> drawn = new List<(string, Vector3, Vector3, Color)>();
		public static Color color = Color.white;

		public static void DrawWireCube(Vector3 center, Vector3 size) { drawn.Add(("wire", center, size, color)); }
		public static void DrawCube(Vector3 center, Vector3 size) { drawn.Add(("cube", center, size, color)); }
	}

	/// <summary>Records the labels of the last GUI pass.</summary>
	public static class GUI
	{
		public static readonly List<(Rect position, string text)> labels = new List<(Rect, string)>();

		public static void Label(Rect position, string text) { labels.Add((position, text)); }
	}
}
