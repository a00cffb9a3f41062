/*
 * Base class for snake controllers. Start caches the Snake and Skill on the same object before
 * calling OnStart, and Update and FixedUpdate forward to hooks that are empty by default. A
 * subclass sees snake and skill only from OnStart on.
 */
using UnityEngine;

public abstract class SnakeController : MonoBehaviour {
	protected Snake snake;
	protected Skill skill;

	void Start() {
		snake = GetComponent<Snake>();
		skill = GetComponent<Skill>();
		OnStart();
	}

	void Update() {
		OnUpdate();
	}

	void FixedUpdate() {
		OnFixedUpdate();
	}

	protected virtual void OnStart() {
	}

	protected virtual void OnUpdate() {
	}

	protected virtual void OnFixedUpdate() {
	}

	public virtual void Track() {
	}

	public virtual void Reset() {
	}
}
