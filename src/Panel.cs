/*
 * Opens a panel prefab by name under the Canvas and reports the user's choice through a callback
 * and analytics. In the prefabs, the Blank button calls OnClickBlank and Close calls Cancel.
 * Cancel runs OnCancel, which by default reports "Cancel", and then destroys the panel. Close
 * destroys it without reporting. The prefab must carry a Panel component.
 */
using System;
using UnityEngine;

public class Panel : MonoBehaviour {

	public bool cancelByClickBlank = true;

	private Action<string> callback;

	public static Panel Open(string name, Action<string> callback = null) {
		GameObject go = Instantiate(GameManager.instance.prefabs[name]);
		// Renaming drops the "(Clone)" suffix, so analytics and GameObject.Find see the plain
		// name.
		go.name = name;
		GameObject canvas = GameObject.Find("Canvas");
		if (canvas != null) {
			// Passing false keeps the prefab's local layout; without a Canvas, the panel stays at
			// the scene root.
			go.transform.SetParent(canvas.transform, false);
		}
		Panel panel = go.GetComponent<Panel>();
		panel.callback = callback;
		return panel;
	}

	void Start() {
		OnStart();
	}

	protected virtual void OnStart() {
		EzAnalytics.LogScreen(name);
	}

	public void OnClick(string action) {
		EzAnalytics.LogEvent(name, action);
		if (callback != null) {
			callback(action);
		}
	}

	public void OnClickBlank() {
		if (cancelByClickBlank) {
			Cancel();
		}
	}

	public void Cancel() {
		OnCancel();
		Close();
	}

	protected virtual void OnCancel() {
		OnClick("Cancel");
	}

	public void Close() {
		Destroy(gameObject);
	}
}
