/*
 * Passes an overlap-box query straight to Unity physics and returns how many colliders it wrote
 * into results.
 */
using UnityEngine;

public static class CollisionCheck {
	public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int layerMask) {
		return Physics.OverlapBoxNonAlloc(center, halfExtents, results, orientation, layerMask);
	}
}
