using UnityEngine;

public static class EzShareNative {
	public static void ShareText(string text, string url, string packageName) {
		Call("shareText", text, url, packageName);
	}

	public static void ShareImage(string imageFile, string text, string packageName) {
		Call("shareImage", imageFile, text, packageName);
	}

	private static void Call(string method, params object[] args) {
#if UNITY_ANDROID
		new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call(method, args);
#endif
	}
}
