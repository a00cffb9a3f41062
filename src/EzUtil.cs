/// <summary>
/// Wraps an angle with one remainder and at most one 360 shift: 540 gives 180, 190 gives -170, and
/// -190 gives 170.
/// </summary>
public static class EzUtil {
	// Result in (-180, 180].
	public static float NormalizeAngle(float angle) {
		angle %= 360f;
		if (angle > 180f) {
			angle -= 360f;
		} else if (angle <= -180f) {
			angle += 360f;
		}
		return angle;
	}
}
