/*
 * Runs a GET or POST as a coroutine. The callback receives the response text only on success; a
 * failure is logged and the callback is skipped.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public static class EzRestApi {
	public static IEnumerator Get(string url, Action<string> callback = null) {
		WWW www = new WWW(url);
		yield return www;
		Done(url, www, callback);
	}

	// WWW only posts with a non-empty body.
	public static IEnumerator Post(string url, Action<string> callback = null) {
		WWW www = new WWW(url, Encoding.UTF8.GetBytes("{}"));
		yield return www;
		Done(url, www, callback);
	}

	/// <summary>
	/// Treats a null or empty error as success.
	/// </summary>
	private static void Done(string url, WWW www, Action<string> callback) {
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.LogWarning("Request failed: " + url + " " + www.error);
		} else if (callback != null) {
			callback(www.text);
		}
	}
}
