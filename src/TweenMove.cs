/*
 * Moves the object with iTween either to a fixed position or by an offset, picking MoveTo or
 * MoveBy from offsetMode; the "move" type lets Stop, Pause and Resume target only move tweens.
 */
using UnityEngine;

public class TweenMove : Tween 
{
	public Vector3 position;
	
	public bool offsetMode;
	public bool localSpace;
	public bool useLossyScale;
		
	public override void PlayNow ()
	{
		// In offset mode, position is an amount applied in the object's own or world space;
		// useLossyScale multiplies it per axis by world scale, so (1,0,0) at a lossy scale of 2
		// moves two units.
		if (offsetMode) {
			Vector3 amount = position;
			if (useLossyScale) {
				amount.Scale (transform.lossyScale);
			}
			
			iTween.MoveBy (gameObject, iTween.Hash (
				"amount", amount,
				"time", time,
				"delay", delay,
				"space", localSpace ? Space.Self : Space.World,
				"easetype", easeType,
				"looptype", loopType,
				"onupdate", "OnUpdate",
				"oncomplete", "OnComplete"));			
		} else {			
			// Otherwise position is a target, read in local coordinates when localSpace is set.
			iTween.MoveTo (gameObject, iTween.Hash (
				"position", position,
				"time", time,
				"delay", delay,
				"islocal", localSpace,
				"easetype", easeType,
				"looptype", loopType,
				"onupdate", "OnUpdate",
				"oncomplete", "OnComplete"));		
		}
	}
	
	public override string Type ()
	{
		return "move";
	}
}
