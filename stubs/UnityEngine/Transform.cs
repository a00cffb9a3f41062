// Stand-in for Unity's Transform and RectTransform: the position, rotation and scale hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;
		Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();
		// World values are cached until this transform or an ancestor changes (a clean one has clean ancestors).
		bool dirty = true;
		Vector3 cachedPosition, cachedScale;
		Quaternion cachedRotation;

		void Changed()
		{
			dirty = true;
			foreach (var c in children) if (!c.dirty) c.Changed();
		}
		void Cache()
		{
			if (!dirty) return;
			if (m_Parent == null) { cachedPosition = m_LocalPosition; cachedRotation = m_LocalRotation; cachedScale = m_LocalScale; }
			else
			{
				cachedPosition = m_Parent.TransformPoint(m_LocalPosition);
				cachedRotation = m_Parent.rotation * m_LocalRotation;
				cachedScale = Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
			}
			dirty = false;
		}

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; Changed(); } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; Changed(); } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; Changed(); } }
		public Vector3 position
		{
			get { Cache(); return cachedPosition; }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { Cache(); return cachedRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { Cache(); return cachedScale; } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale;
			var v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public void Rotate(Vector3 eulers) { localRotation = m_LocalRotation * Quaternion.Euler(eulers); }

		public Transform parent { get { return m_Parent; } set { SetParent(value); } }
		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public int childCount { get { return children.Count; } }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			if (m_Parent != null) m_Parent.children.Remove(this);
			m_Parent = p;
			if (p != null) p.children.Add(this);
			Changed();
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			if (!wasActive && gameObject.activeInHierarchy) Engine.Activated(gameObject);
		}

		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		internal RectTransform ToRect()
		{
			var r = new RectTransform { m_GameObject = gameObject, m_LocalPosition = m_LocalPosition, m_LocalRotation = m_LocalRotation, m_LocalScale = m_LocalScale, m_Parent = m_Parent };
			r.children.AddRange(children);
			foreach (var c in children) c.m_Parent = r;
			if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(this)] = r;
			gameObject.components[gameObject.components.IndexOf(this)] = r;
			Changed();
			return r;
		}
	}

	public class RectTransform : Transform
	{
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
	}
}
