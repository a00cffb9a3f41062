/*
 * Logs a message and shows it as a Text under the Canvas for two seconds. A new toast destroys the
 * one still showing, so at most one is visible; without a Canvas, the message is only logged.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Toast {
	private static GameObject current;

	public static void Show(string message) {
		Debug.Log("Toast: " + message);
		GameObject canvas = GameObject.Find("Canvas");
		if (canvas == null) {
			return;
		}
		if (current != null) {
			Object.Destroy(current);
		}
		current = new GameObject("Toast");
		current.transform.SetParent(canvas.transform, false);
		current.AddComponent<Text>().text = message;
		Object.Destroy(current, 2f);
	}
}
