// Stand-in for the Unity engine: time, input, the application, saved prefs, logging, random numbers,
// the Social API and the Android Java bridge. Not Unity: the phone's Java side is only logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;

		public static float deltaTime { get; internal set; }

		public static float time { get; internal set; }

		internal static float unscaledTime;
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public static class Input
	{
		internal static KeyCode? pressed, down;

		public static bool GetKeyDown(KeyCode key) => down == key;
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11
	}

	public static class Application
	{
		public static int targetFrameRate = -1;

		public static string persistentDataPath { get; internal set; }

		/// <summary>
		/// A fixed string here; Unity returns the app's bundle identifier.
		/// </summary>
		public static string identifier => "com.example.cupballs";

		public static bool isEditor => false;

		/// <summary>
		/// Always Android here, whereas Unity reports the platform the player runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;

		/// <summary>
		/// Only logs; Unity opens the URL.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}

	/// <summary>Kept in a file under Application.persistentDataPath, so values survive a restart.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values = new Dictionary<string, int>();

		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

		internal static void Load() => values = File.Exists(FilePath)
			? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;

		public static void SetInt(string key, int value)
		{
			values[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			// Each SetInt writes the file at once, whereas Unity writes to disk on
			// PlayerPrefs.Save or on quitting.
			File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>The maximum is excluded.</summary>
		public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;

		/// <summary>
		/// NextDouble stays below 1, so max is never returned, unlike Unity, whose float Range
		/// includes max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	/// <summary>Answered by the active platform, which a plug-in's Activate sets.</summary>
	public static class Social
	{
		public static ISocialPlatform Active;

		public static ILocalUser localUser => Active.localUser;

		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
	}

	/// <summary>The phone's Java side: every call is logged; an AndroidJavaObject result is a new object, any other the default.</summary>
	public class AndroidJavaObject
	{
		readonly string className;

		internal AndroidJavaObject(string className, bool quiet) => this.className = className;

		public AndroidJavaObject(string className, params object[] args) : this(className, true) => Log("new", args);

		public void Call(string methodName, params object[] args) => Log(methodName, args);

		public T Call<T>(string methodName, params object[] args) => Result<T>(methodName, args);

		public void CallStatic(string methodName, params object[] args) => Log(methodName, args);

		public T CallStatic<T>(string methodName, params object[] args) => Result<T>(methodName, args);

		public T GetStatic<T>(string fieldName) => Result<T>(fieldName, null);

		public override string ToString() => className;

		T Result<T>(string member, object[] args)
		{
			Log(member, args);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + member, true) : default;
		}

		void Log(string member, object[] args) =>
			Debug.Log("Java: " + className + "." + member + (args == null ? "" : "(" + string.Join(", ", args) + ")"));
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) => Debug.Log("Java: class " + className);
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }

		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }

		void ReportScore(long score, string board, Action<bool> callback);
	}
}
