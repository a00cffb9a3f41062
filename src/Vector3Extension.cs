/*
 * Returns copies of a vector with one or two coordinates replaced or shifted, and measures angles
 * on the XY plane while ignoring z.
 */
using UnityEngine;

public static class Vector3Extension {
	public static Vector3 NewXY(this Vector3 v, float x, float y) {
		return new Vector3(x, y, v.z);
	}

	public static Vector3 NewZ(this Vector3 v, float z) {
		return new Vector3(v.x, v.y, z);
	}

	public static Vector3 OffsetY(this Vector3 v, float dy) {
		return new Vector3(v.x, v.y + dy, v.z);
	}

	public static float AngleOnXY(this Vector3 v) {
		return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
	}

	// Signed angle from v to other on the XY plane, in (-180, 180].
	public static float AngleToXY(this Vector3 v, Vector3 other) {
		// For example, v = (1, 0, 0) and other = (0, 1, 0) give DeltaAngle(0, 90) = 90.
		return Mathf.DeltaAngle(v.AngleOnXY(), other.AngleOnXY());
	}
}
