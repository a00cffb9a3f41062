/*
 * Base for tweens set up in the inspector and driven by iTween. A subclass starts the tween in
 * PlayNow and names its kind in Type; this class adds the optional start delay and the stop, pause
 * and resume controls, which act only on that kind on this object. iTween calls OnUpdate and
 * OnComplete back by the names the subclass passes, and for looping tweens the completions are
 * counted.
 */
using UnityEngine;
using System.Collections;

public abstract class Tween : MonoBehaviour 
{
	public bool playOnStart = true;
	public float time = 1.0f;
	public float delay = 0;
	/// <summary>
	/// playDelay is waited here before PlayNow starts; delay is handed to iTween separately by
	/// subclasses.
	/// </summary>
	public float playDelay = 0;
	public iTween.EaseType easeType = iTween.EaseType.linear;
	public iTween.LoopType loopType = iTween.LoopType.none;
	public int loopTimes = 0;
	public bool destroyOnComplete = false;
	
	public TweenEvents.OnUpdateEvent onUpdate;
	public TweenEvents.OnCompleteEvent onComplete;
	public TweenEvents.OnCompleteEvent onAllComplete;
	
	private int playTimes;
	
	public abstract void PlayNow ();
	public abstract string Type ();
	 
	void Start ()
	{
		if (playOnStart) {
			playTimes = 0;		
			Play ();
		}
	}

	IEnumerator PlayDelayed ()
	{
		yield return new WaitForSeconds (playDelay);
		PlayNow ();
	}
	
	public virtual void Play ()
	{			
		if (playDelay > 0f) {
			StartCoroutine (PlayDelayed ());
		} else {
			PlayNow ();
		}
	}
	
	public void Stop ()
	{
		playTimes = 0;
		iTween.Stop (gameObject, Type ());
	}

	public void Pause ()
	{
		iTween.Pause (gameObject, Type ());
	}
	public void Resume ()
	{
		iTween.Resume (gameObject, Type ());
	}
			
	protected virtual void OnUpdate ()
	{
		onUpdate.Invoke (gameObject);
	}
	
	protected virtual void OnComplete ()
	{
		onComplete.Invoke (gameObject);
		
		// Only non-looping tweens can destroy the object on completion; looping ones are counted
		// instead.
		if (loopType == iTween.LoopType.none) {
			if (destroyOnComplete) {
				Destroy (gameObject);
			}			
		} else {
			// loopTimes 0 loops forever; loopTimes 3 stops on the third completion and raises
			// onAllComplete. Stop also resets the count.
			if (loopTimes > 0 && ++playTimes >= loopTimes) {
				Stop ();		
				onAllComplete.Invoke (gameObject);
			}
		}		
	}
}

public static class TweenEvents 
{
	[System.Serializable]
	public class OnCompleteEvent : UnityEngine.Events.UnityEvent<GameObject> {}
	[System.Serializable]
	public class OnUpdateEvent : UnityEngine.Events.UnityEvent<GameObject> {}	
}
