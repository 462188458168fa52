// A plain stand-in for the Unity engine, written for headless runs: time, input, prefs, logging, yield instructions, attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Time {
		internal static double now;
		public static float deltaTime { get; internal set; }
		public static float time => (float)now;
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Unity smooths this value over recent frames, but here it is just the current deltaTime.
		/// </summary>
		public static float smoothDeltaTime => deltaTime;
	}

	public enum KeyCode { LeftArrow, RightArrow, UpArrow }

	public static class Input {
		internal static HashSet<KeyCode> next = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static void Press(KeyCode key) => next.Add(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		static T Get<T>(string key, T def) => prefs.TryGetValue(key, out var v) && v is T t ? t : def;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void DeleteAll() => prefs.Clear();
		/// <summary>
		/// Prefs live only in memory for the life of the process and Save does nothing, whereas
		/// Unity writes them to disk.
		/// </summary>
		public static void Save() { }
	}

	public static class Debug {
		public static void Log(object message) => Console.Out.WriteLine(message);
		public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public class Coroutine : YieldInstruction { internal Coroutine() { } }

	public enum Space { World, Self }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max) { }
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute {
		public RequireComponent(Type requiredComponent) { }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute {
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute {
		public SpaceAttribute(float height) { }
	}
}
