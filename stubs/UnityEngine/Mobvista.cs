// Stand-in for the Mobvista ad SDK types that the game's wrappers use (AssemblyCSharpMVpass).
using System;

namespace AssemblyCSharpMVpass
{
	public enum MVAdCategory { MVAD_CATEGORY_ALL = 0 }

	public class MVTemplate { }

	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute { public MonoPInvokeCallbackAttribute(Type t) { } }
}
