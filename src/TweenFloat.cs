/*
 * Float tween that passes each tweened value on to listeners bound in the inspector through a
 * UnityEvent of float.
 */
using UnityEngine;

public class TweenFloat : TweenValue<float> 
{	
	public OnValueUpdateEvent onValueUpdate;
	
	protected override void OnValueUpdate (float value)
	{
		onValueUpdate.Invoke (value);		
	}
	
	/// <summary>
	/// Concrete serializable subclass so Unity can store and show the event, which it does not do
	/// for the generic UnityEvent directly.
	/// </summary>
	[System.Serializable]
	public class OnValueUpdateEvent : UnityEngine.Events.UnityEvent<float> {}	
}
