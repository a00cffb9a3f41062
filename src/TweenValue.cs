/*
 * Tweens a value from one end to the other with iTween.ValueTo using the base Tween settings. On
 * each step, iTween calls OnTweenValue by name, which updates the subclass first and then runs the
 * base OnUpdate; OnComplete runs at the end.
 */
using UnityEngine;

public abstract class TweenValue<T> : Tween {
	public T from;
	public T to;

	public override void PlayNow() {
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", from,
			"to", to,
			"time", time,
			"delay", delay,
			"easetype", easeType,
			"looptype", loopType,
			"onupdate", "OnTweenValue",
			"oncomplete", "OnComplete"));
	}

	private void OnTweenValue(T value) {
		OnValueUpdate(value);
		OnUpdate();
	}

	protected abstract void OnValueUpdate(T value);

	public override string Type() {
		return "value";
	}
}
