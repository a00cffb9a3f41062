// Stand-in for the Mobvista ad SDK types that the game's wrappers use (AssemblyCSharpMVpass).
using System;

namespace AssemblyCSharpMVpass
{
	public enum MVAdCategory { MVAD_CATEGORY_ALL = 0, MVAD_CATEGORY_GAME = 1, MVAD_CATEGORY_APP = 2 }

	[Serializable]
	public class MVTemplate { public int templateType; public int adsNum; }

	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute { public MonoPInvokeCallbackAttribute(Type t) { } }
}
