// Stand-in for the Standard Assets CrossPlatformInputManager (virtual axes and buttons set by the host).
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
		public static bool GetButtonDown(string name) { return down.Contains(name); }
		public static bool GetButtonUp(string name) { return up.Contains(name); }

		internal static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void Press(string name) { if (held.Add(name)) down.Add(name); }
		internal static void Release(string name) { if (held.Remove(name)) up.Add(name); }
		internal static void EndFrame() { down.Clear(); up.Clear(); }
	}
}
