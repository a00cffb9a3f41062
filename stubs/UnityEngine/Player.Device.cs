// Stand-in-only settings and input feeds for the device stand-ins (data folder, language, ads, resources).
using System;
using System.IO;
using UnityEngine.Events;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityEngine
{
	public static partial class Player
	{
		static string data;
		public static string dataPath
		{
			get { return data ?? (data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "snakearena")); }
			set { data = value; PlayerPrefs.Unload(); }
		}
		public static SystemLanguage language = SystemLanguage.English;
		public static string ads = "fill";

		public static void AddResource(string path, Object asset) { Resources.Add(path, asset); }
		public static void SetAxis(string name, float value) { CrossPlatformInputManager.SetAxis(name, value); }
		public static void PressButton(string name) { CrossPlatformInputManager.Press(name); }
		public static void ReleaseButton(string name) { CrossPlatformInputManager.Release(name); }
		public static void PressKey(KeyCode key) { Input.Press(key); }
		public static void ReleaseKey(KeyCode key) { Input.Release(key); }
		public static void AddPersistentListener(UnityEventBase ev, Object target, string method) { ev.AddPersistent(target, method); }
	}
}
