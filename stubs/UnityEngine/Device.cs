// Stand-in for Unity's device and platform APIs (Application, SystemInfo, Screen, Debug, Input, Android Java bridge).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41 }

	public enum Space { World = 0, Self = 1 }

	public enum KeyCode
	{
		None = 0, Space = 32
	}

	public static class Application
	{
		/// <summary>
		/// platform, version, identifier and installerName return fixed values here, whereas Unity
		/// reports those of the running build and device.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string version { get { return "1.0"; } }
		public static string identifier { get { return "com.example.snakearena"; } }
		public static string installerName { get { return "com.android.vending"; } }
		public static string persistentDataPath { get { Directory.CreateDirectory(Player.dataPath); return Player.dataPath; } }
		public static SystemLanguage systemLanguage { get { return Player.language; } }
		/// <summary>
		/// Setting this has no effect here, because Engine.Frame always advances time by 1/60 s,
		/// while Unity paces its frames by it.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Only writes the URL to the log, whereas Unity opens it on the device.
		/// </summary>
		public static void OpenURL(string url) { Player.Log.WriteLine("[OpenURL] " + url); }
	}

	public static class SystemInfo
	{
		const string Key = "__deviceUniqueIdentifier";
		public static string deviceUniqueIdentifier
		{
			get
			{
				// A random id is made on first use and kept in PlayerPrefs, so it shows up as a
				// pref key and lasts only as long as the prefs file; Unity takes the id from the
				// device.
				if (!PlayerPrefs.HasKey(Key)) PlayerPrefs.SetString(Key, Guid.NewGuid().ToString("N"));
				return PlayerPrefs.GetString(Key);
			}
		}
	}

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Screen { public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting; }

	public interface ILogger { bool logEnabled { get; set; } }

	public static class Debug
	{
		class Logger : ILogger { public bool logEnabled { get; set; } = true; }
		public static ILogger logger { get; } = new Logger();

		static void Write(string prefix, object message) { if (logger.logEnabled) Player.Log.WriteLine(prefix + (message ?? "Null")); }
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		internal static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
		internal static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }
		internal static void EndFrame() { down.Clear(); up.Clear(); }
	}

	public class AndroidJavaObject
	{
		readonly object target;
		readonly string className;
		internal AndroidJavaObject(object target, string className = null) { this.target = target; this.className = className; }

		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }
		public T GetStatic<T>(string fieldName)
		{
			object value = className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? new AndroidJavaObject(Activity.current) : null;
			return value is T t ? t : default(T);
		}

		object Invoke(string name, object[] args)
		{
			args = args ?? new object[0];
			if (target != null) foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name != name || m.GetParameters().Length != args.Length) continue;
				try { return m.Invoke(target, args); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
			throw new Exception("java.lang.NoSuchMethodError: no method " + name + " with " + args.Length + " arguments");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(null, className) { }
	}
}
