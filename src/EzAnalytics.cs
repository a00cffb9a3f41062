/*
 * Sends analytics only to the Unity log. For example, LogEvent("RatePanel", "Cancel") logs
 * "[Analytics] RatePanel Cancel", leaving out a null label and a zero value.
 */
using UnityEngine;

public static class EzAnalytics {
	public static void LogScreen(string name) {
		Debug.Log("[Analytics] Screen " + name);
	}

	public static void LogEvent(string category, string action, string label = null, int value = 0) {
		Debug.Log("[Analytics] " + category + " " + action + (label == null ? "" : " " + label) + (value == 0 ? "" : " " + value));
	}
}
