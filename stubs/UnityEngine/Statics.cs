// Stand-in for the Unity engine, not Unity itself: the static services that the game's scripts
// call. Time and keys come from Engine.Frame; nothing is drawn, GUI calls are only recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time => (float)Engine.time;
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelStart);
	}

	/// <summary>Answers for the one key typed in the current frame.</summary>
	public static class Input
	{
		internal static string key;

		public static bool anyKeyDown => key != null;

		public static bool GetKeyDown(string name) => key == name;

		public static bool GetKeyDown(KeyCode code) => key == code.ToString().ToLowerInvariant();
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

		public static float PingPong(float t, float length)
		{
			t -= MathF.Floor(t / (2 * length)) * 2 * length;
			return length - MathF.Abs(t - length);
		}

		public static float Max(float a, float b) => Math.Max(a, b);
	}

	public static class Random
	{
		private static readonly System.Random numbers = new System.Random();

		/// <summary>From min up to max, max excluded.</summary>
		public static int Range(int min, int max) => numbers.Next(min, max);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		private static T Get<T>(string key, T defaultValue) => prefs.TryGetValue(key, out var value) && value is T found ? found : defaultValue;

		public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);

		public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);

		public static string GetString(string key, string defaultValue) => Get(key, defaultValue);

		public static void SetInt(string key, int value) => prefs[key] = value;

		public static void SetFloat(string key, float value) => prefs[key] = value;

		public static void SetString(string key, string value) => prefs[key] = value;

		public static void DeleteAll() => prefs.Clear();
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }

		/// <summary>Loads the level at the end of the current frame.</summary>
		public static void LoadLevel(string name) => Engine.pendingLevel = name;
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 600;
	}

	/// <summary>Records what the current frame's OnGUI calls draw, in Engine.texts and Engine.textures.</summary>
	public static class GUI
	{
		public static string TextArea(Rect position, string text, GUIStyle style)
		{
			Engine.texts.Add(text);
			return text;
		}

		public static void DrawTexture(Rect position, Texture2D image) => Engine.textures.Add((position, image));
	}
}
