// Stand-in for Unity's Object, GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string m_Name = "";
		internal bool destroyed, destroying;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static Object Instantiate(Object original)
		{
			if (original is GameObject go) return Engine.Clone(go, null);
			if (original is Component c) return Engine.Clone(c.gameObject, c);
			// The copy is shallow and, because MemberwiseClone also copies the readonly id field,
			// keeps the original's instance ID, unlike Unity, which gives a clone a new ID and its
			// own copies of serialized data.
			var copy = (Object)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			if (t > 0) { Engine.Later(t, () => Destroy(obj)); return; }
			obj.destroying = true;
			Engine.pendingDestroy.Add(obj);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			var t = target is GameObject g ? g.transform : (target as Component)?.transform;
			if (t != null) t.root.gameObject.dontDestroy = true;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (var go in Engine.objects.ToArray()) if (go.inScene && go.activeInHierarchy) found.AddRange(go.GetComponents<T>());
			return found.ToArray();
		}
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var go in Engine.objects.ToArray())
				if (go.inScene && go.activeInHierarchy) { var c = go.GetComponent<T>(); if (c != null) return c; }
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform m_Transform;
		internal bool asset, dontDestroy;
		bool m_Active = true;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			var rect = Array.IndexOf(types, typeof(RectTransform)) >= 0;
			m_Transform = rect ? new RectTransform() : new Transform();
			m_Transform.m_GameObject = this;
			components.Add(m_Transform);
			Engine.objects.Add(this);
			foreach (var t in types) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy { get { return m_Active && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); } }
		internal bool isAsset { get { return m_Transform.root.gameObject.asset; } }
		internal bool inScene { get { return !destroyed && !isAsset; } }

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			m_Active = value;
			if (value) Engine.Activated(this);
		}

		public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default(T); }
		public T[] GetComponents<T>() { var list = new List<T>(); foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t); return list.ToArray(); }
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			var own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in m_Transform) { var found = child.gameObject.GetComponentInChildren<T>(); if (found != null) return found; }
			return default(T);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) return m_Transform = m_Transform.ToRect();
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			components.Add(c);
			Serialization.Normalize(c, 0);
			Engine.Added(c);
			return c;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) received |= Engine.Call(c, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			var parts = name.TrimStart('/').Split('/');
			foreach (var go in Engine.objects.ToArray())
			{
				if (!go.inScene || !go.activeInHierarchy || go.name != parts[0]) continue;
				if (parts.Length > 1 && go.m_Transform.parent != null) continue;
				var t = parts.Length == 1 ? go.m_Transform : go.m_Transform.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool awoken, started;
		internal Action update, fixedUpdate, lateUpdate;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public void SendMessage(string methodName, object value = null) { m_GameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		/// <summary>
		/// Setting this only stores the flag, while Unity also calls OnEnable or OnDisable when the
		/// value changes on an active object.
		/// </summary>
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void Invoke(string methodName, float time) { var self = this; Engine.Later(time, () => { if (self != null) Engine.Call(self, methodName, null, false); }, this); }
	}
}
