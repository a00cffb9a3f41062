/*
 * Moves this object toward a target with smoothed damping, aiming ahead along x in the direction
 * the target last moved and easing that lead back to zero while the target is still. Start records
 * the z offset and the last position, and Update reruns it whenever the target changes.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public Transform target;
	public float damping = 1;
    public float lookAheadFactor = 3;
    public float lookAheadReturnSpeed = 0.5f;
    public float lookAheadMoveThreshold = 0.1f;

    private Transform lastTarget;
	private float m_OffsetZ;
	private Vector3 m_LastTargetPosition;
	private Vector3 m_CurrentVelocity;
	private Vector3 m_LookAheadPos;

	void Start()
    {
        if(target == null)
        {
            return;
        }

        m_LastTargetPosition = target.position;
        // Only the z separation is kept, so the camera holds its depth but centres on the target
        // in x and y.
        m_OffsetZ = (transform.position - target.position).z;
        transform.parent = null;
    }

	void Update()
    {
        if(target == null)
        {
            return;
        }

        // lastTarget starts null, so this also runs on the first frame. Rerunning Start here
        // recaptures the offset and last position, and the early return skips one frame so the
        // first delta is not a jump between targets.
        if(target != lastTarget)
        {
            lastTarget = target;
            Start();
            return;
        }

        float xMoveDelta = (target.position - m_LastTargetPosition).x;
        // With factor 3 and threshold 0.1, a 0.3 step to the left sets the lead to -3 on x.
        // Smaller steps let the lead decay at lookAheadReturnSpeed units per second.
        bool updateLookAheadTarget = Mathf.Abs(xMoveDelta) > lookAheadMoveThreshold;


        if (updateLookAheadTarget)
            m_LookAheadPos = lookAheadFactor * Vector3.right * Mathf.Sign(xMoveDelta);
        else
            m_LookAheadPos = Vector3.MoveTowards(m_LookAheadPos, Vector3.zero, Time.deltaTime * lookAheadReturnSpeed);

        Vector3 aheadTargetPos = target.position + m_LookAheadPos + Vector3.forward * m_OffsetZ;
        Vector3 newPos = Vector3.SmoothDamp(transform.position, aheadTargetPos, ref m_CurrentVelocity, damping);

        transform.position = newPos;

        m_LastTargetPosition = target.position;
	}
}
