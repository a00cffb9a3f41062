/*
 * Angle gives the direction from +x in degrees through Atan2, so (0, 1) gives 90; NewX replaces x
 * and keeps y.
 */
using UnityEngine;

public static class Vector2Extension {
	public static float Angle(this Vector2 v) {
		return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
	}

	public static Vector2 NewX(this Vector2 v, float x) {
		return new Vector2(x, v.y);
	}
}
