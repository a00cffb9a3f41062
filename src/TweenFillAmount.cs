/*
 * Tweens the fill amount of the Image on the same object; the base float event fires before the
 * image is updated.
 */
using UnityEngine;
using UnityEngine.UI;

public class TweenFillAmount : TweenFloat
{
	private Image image;
	
	/// <summary>
	/// Awake caches the Image before Start begins playback.
	/// </summary>
	void Awake ()
	{
		image = GetComponent<Image> ();
	}
	
	protected override void OnValueUpdate (float value)
	{
		base.OnValueUpdate (value);
		image.fillAmount = value;
	}
}
