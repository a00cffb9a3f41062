// Stand-in for Unity's physics: sphere colliders, rigidbody motion, trigger enter and overlap queries.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		internal bool active { get { return m_Enabled && !destroyed && gameObject.activeInHierarchy; } }
		internal virtual Vector3 worldCenter { get { return transform.position; } }
		internal virtual float worldRadius { get { return 0; } }
	}

	public class SphereCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] float m_Radius = 0.5f;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		internal override Vector3 worldCenter { get { return m_Center.x == 0 && m_Center.y == 0 && m_Center.z == 0 ? transform.position : transform.TransformPoint(m_Center); } }
		internal override float worldRadius
		{
			get { var s = transform.lossyScale; return m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
	}

	public struct LayerMask
	{
		public static int NameToLayer(string layerName) { int l; return Player.layers.TryGetValue(layerName, out l) ? l : -1; }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (var n in layerNames) { var l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}

	public static class Physics
	{
		static HashSet<long> touching = new HashSet<long>();

		static bool Overlap(Collider a, Collider b)
		{
			var r = a.worldRadius + b.worldRadius;
			return (a.worldCenter - b.worldCenter).sqrMagnitude <= r * r;
		}

		// Moves every active rigidbody, then sends OnTriggerEnter to both objects of each pair with a trigger that starts to overlap.
		internal static void Step()
		{
			// Bodies move only by their velocity here, with no gravity and no collision response,
			// whereas Unity's Rigidbody uses gravity by default and pushes colliding bodies apart.
			foreach (var rb in Engine.rigidbodies.ToArray())
				if (!rb.destroyed && rb.gameObject.activeInHierarchy)
					rb.transform.position += rb.velocity * Time.fixedDeltaTime;
			var now = new HashSet<long>();
			var enters = new List<Collider[]>();
			foreach (var rb in Engine.rigidbodies.ToArray())
			{
				if (rb.destroyed || !rb.gameObject.activeInHierarchy) continue;
				foreach (var own in rb.GetComponents<Collider>())
				{
					if (!own.active) continue;
					foreach (var other in Engine.colliders)
					{
						if (other.gameObject == rb.gameObject || !other.active || !own.isTrigger && !other.isTrigger || !Overlap(own, other)) continue;
						int a = own.GetInstanceID(), b = other.GetInstanceID();
						long key = a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
						if (now.Add(key) && !touching.Contains(key)) enters.Add(new[] { own, other });
					}
				}
			}
			// A pair that stops overlapping just drops out of this set, so neither OnTriggerExit
			// nor OnTriggerStay is ever sent, though Unity sends both.
			touching = now;
			foreach (var pair in enters)
			{
				if (pair[0].active && pair[1].active) Send(pair[0], pair[1]);
				if (pair[0].active && pair[1].active) Send(pair[1], pair[0]);
			}
		}

		static void Send(Collider to, Collider other)
		{
			foreach (var c in to.gameObject.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Engine.Call(c, "OnTriggerEnter", other, true);
		}

		static IEnumerable<Collider> Near(Vector3 position, float radius, int layerMask)
		{
			foreach (var c in Engine.colliders)
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.active) continue;
				var r = radius + c.worldRadius;
				if ((c.worldCenter - position).sqrMagnitude <= r * r) yield return c;
			}
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			return new List<Collider>(Near(position, radius, layerMask)).ToArray();
		}

		public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = -1)
		{
			int n = 0;
			foreach (var c in Near(position, radius, layerMask)) { if (n >= results.Length) break; results[n++] = c; }
			return n;
		}

		// An oriented box against the sphere colliders: the sphere centre is taken into the box's frame.
		public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int layerMask = -1)
		{
			var inverse = Quaternion.Inverse(orientation);
			int n = 0;
			foreach (var c in Engine.colliders)
			{
				if (n >= results.Length) break;
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.active) continue;
				var p = inverse * (c.worldCenter - center);
				var d = new Vector3(p.x - Mathf.Clamp(p.x, -halfExtents.x, halfExtents.x), p.y - Mathf.Clamp(p.y, -halfExtents.y, halfExtents.y), p.z - Mathf.Clamp(p.z, -halfExtents.z, halfExtents.z));
				var r = c.worldRadius;
				if (d.sqrMagnitude <= r * r) results[n++] = c;
			}
			return n;
		}
	}
}
