// Stand-in-only controls of the engine stand-in, used by the host and the tests (not part of Unity).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static partial class Player
	{
		public static TextWriter Log = Console.Out;
		public static readonly List<Exception> Errors = new List<Exception>();
		internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

		public static void AddScene(string name, Action build) { Engine.scenes[name] = build; }
		public static void LoadScene(string name) { Engine.LoadScene(name); }
		public static void Frame() { Engine.Frame(); }
		public static void Run(float seconds) { for (int i = Mathf.RoundToInt(seconds * 60); i > 0; i--) Engine.Frame(); }
		public static void SetLayer(string name, int layer) { layers[name] = layer; }
		public static void Seed(int seed) { Random.Seed(seed); }

		// An asset: it and the objects parented under it are in no scene and get no messages.
		public static GameObject Prefab(string name) { return new GameObject(name) { asset = true }; }
	}
}
