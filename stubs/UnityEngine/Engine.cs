// Stand-in for Unity's player loop: lifecycle messages, serialization, Instantiate, coroutines, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serialization
	{
		static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsNotSerialized
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType);
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (IsList(t)) return IsSerializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && !t.IsGenericType) || IsPlainClass(t);
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static bool IsPlainClass(Type t)
		{
			return t.IsClass && t != typeof(string) && !t.IsAbstract && !t.IsGenericType && (t.Attributes & TypeAttributes.Serializable) != 0
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
		}

		internal static IEnumerable<FieldInfo> Fields(Type t)
		{
			FieldInfo[] fields;
			if (cache.TryGetValue(t, out fields)) return fields;
			var list = new List<FieldInfo>();
			for (var b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) list.Add(f);
			return cache[t] = list.ToArray();
		}

		// AddComponent: a null string becomes "", a null array or List empty, a null [Serializable] class a new one.
		internal static void Normalize(object o, int depth)
		{
			if (depth > 7) return;
			foreach (var f in Fields(o.GetType()))
			{
				if (f.GetValue(o) != null) continue;
				var t = f.FieldType;
				object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
					: IsList(t) || IsPlainClass(t) ? Activator.CreateInstance(t, true) : null;
				if (v == null) continue;
				f.SetValue(o, v);
				if (IsPlainClass(t)) Normalize(v, depth + 1);
			}
		}

		// Instantiate: references to objects inside the cloned hierarchy point at their clones.
		internal static object Copy(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			var t = v.GetType();
			Object mapped;
			if (v is Object o) return map.TryGetValue(o, out mapped) ? mapped : o;
			if (t.IsArray)
			{
				var a = (Array)v;
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map), i);
				return r;
			}
			if (IsList(t))
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) r.Add(Copy(x, map));
				return r;
			}
			if (IsPlainClass(t))
			{
				var r = Activator.CreateInstance(t, true);
				CopyFields(v, r, map);
				return r;
			}
			return v;
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
		}
	}

	internal static class Engine
	{
		internal class Scheduled { internal double due; internal int frame; internal Action action; internal MonoBehaviour owner; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Rigidbody> rigidbodies = new List<Rigidbody>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Scheduled> later = new List<Scheduled>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly Queue<KeyValuePair<string, AsyncOperation>> pendingLoads = new Queue<KeyValuePair<string, AsyncOperation>>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string activeScene = "";
		static bool loading;
		internal static int frame;
		internal static double time, fixedAccumulator;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static void Later(float seconds, Action action, MonoBehaviour owner = null)
		{
			later.Add(new Scheduled { due = time + seconds, frame = frame, action = action, owner = owner });
		}

		static MethodInfo Find(Type type, string name, object arg)
		{
			var key = type.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().Name);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				foreach (var c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (c.Name != name || c.IsGenericMethodDefinition) continue;
					var ps = c.GetParameters();
					if (ps.Length == 0 || (ps.Length == 1 && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg)))) { m = c; if (ps.Length == 1 || arg == null) break; }
				}
			return methods[key] = m;
		}

		// Calls a message by name; exceptions are logged as Unity does and kept for Player.Errors.
		internal static bool Call(object target, string name, object arg, bool withArg)
		{
			var m = Find(target.GetType(), name, withArg ? arg : null);
			if (m == null) return false;
			Guard(() => m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }));
			return true;
		}

		internal static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Player.Errors.Add(e);
				Player.Log.WriteLine("Exception: " + e);
			}
		}

		static Action Message(MonoBehaviour b, string name)
		{
			var m = Find(b.GetType(), name, null);
			return m == null || m.GetParameters().Length > 0 ? null : (Action)Delegate.CreateDelegate(typeof(Action), b, m);
		}

		internal static void Added(Component c)
		{
			if (c.gameObject.isAsset) return;
			Register(c);
			var b = c as MonoBehaviour;
			if (b == null) return;
			if (loading) pendingAwake.Add(b);
			else if (c.gameObject.activeInHierarchy) Awake(b);
		}

		static void Register(Component c)
		{
			if (c is Collider col) colliders.Add(col);
			if (c is Rigidbody rb) rigidbodies.Add(rb);
		}

		static void Awake(MonoBehaviour b)
		{
			if (b.awoken || b.destroying || b.destroyed) return;
			b.awoken = true;
			b.update = Message(b, "Update");
			b.fixedUpdate = Message(b, "FixedUpdate");
			b.lateUpdate = Message(b, "LateUpdate");
			behaviours.Add(b);
			pendingStart.Add(b);
			Call(b, "Awake", null, false);
		}

		internal static void Activated(GameObject go)
		{
			if (loading || !go.inScene || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray()) if (c is MonoBehaviour b) Awake(b);
			foreach (Transform child in go.transform) Activated(child.gameObject);
		}

		internal static Object Clone(GameObject original, Component wanted)
		{
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			var root = CloneObject(original.transform, null, map, pairs);
			foreach (var p in pairs) Serialization.CopyFields(p.Key, p.Value, map);
			root.name = original.name + "(Clone)";
			root.transform.localPosition = original.transform.position;
			root.transform.localRotation = original.transform.rotation;
			foreach (var p in pairs) Register(p.Value);
			var added = pairs.Select(p => p.Value).OfType<MonoBehaviour>().ToList();
			if (loading) pendingAwake.AddRange(added);
			else foreach (var b in added) if (b.gameObject.activeInHierarchy) Awake(b);
			return wanted == null ? root : map[wanted];
		}

		static GameObject CloneObject(Transform source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var src = source.gameObject;
			var go = new GameObject(src.name, source is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.layer = src.layer;
			go.tag = src.tag;
			if (!src.activeSelf) go.SetActive(false);
			map[src] = go;
			map[source] = go.transform;
			pairs.Add(new KeyValuePair<Component, Component>(source, go.transform));
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_GameObject = go;
				go.components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (var child in source.children.ToArray()) CloneObject(child, go.transform, map, pairs);
			return go;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.wait = null;
			bool more = false;
			Guard(() => more = co.routine.MoveNext());
			if (!more) { co.done = true; return; }
			var y = co.routine.Current;
			if (y is IEnumerator nested && !(y is CustomYieldInstruction)) y = StartCoroutine(co.owner, nested);
			co.wait = y;
			co.frame = frame;
			if (y is WaitForSeconds w) co.due = time + w.seconds;
		}

		static bool Ready(Coroutine co)
		{
			switch (co.wait)
			{
				case WaitForSeconds _: return time >= co.due - 1e-9;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction c: return !c.keepWaiting;
				case Coroutine inner: return inner.done;
				default: return frame > co.frame;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner == null || co.owner.destroying || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if ((co.wait is WaitForEndOfFrame) == endOfFrame && (endOfFrame || Ready(co))) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void RunLater()
		{
			foreach (var l in later.ToArray())
				if (l.frame < frame && time >= l.due - 1e-9)
				{
					later.Remove(l);
					if (l.owner == null || !l.owner.destroying) Guard(l.action);
				}
		}

		static bool Runs(MonoBehaviour b)
		{
			return b.started && !b.destroying && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		static void RunStarts()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (var b in pendingStart.ToArray())
				{
					if (b.destroyed || b.destroying) { pendingStart.Remove(b); continue; }
					if (!b.enabled || !b.gameObject.activeInHierarchy) continue;
					pendingStart.Remove(b);
					b.started = any = true;
					Call(b, "Start", null, false);
				}
			}
		}

		/// <summary>
		/// Each frame advances time by exactly 1/60 s, whatever the real time taken, whereas Unity
		/// measures real frame times; with 0.02 s fixed steps the accumulator gives 0, 1, 1, 1, 1,
		/// 1 FixedUpdate calls over the first six frames, so five per six frames.
		/// </summary>
		internal static void Frame()
		{
			frame++;
			time += 1.0 / 60;
			Time.Set(time, 1f / 60);
			RunStarts();
			for (fixedAccumulator += 1.0 / 60; fixedAccumulator >= 0.02 - 1e-9; fixedAccumulator -= 0.02)
			{
				Time.Set(time, Time.fixedDeltaTime);
				foreach (var b in behaviours.ToArray()) if (b.fixedUpdate != null && Runs(b)) Guard(b.fixedUpdate);
				Physics.Step();
			}
			Time.Set(time, 1f / 60);
			foreach (var b in behaviours.ToArray()) if (b.update != null && Runs(b)) Guard(b.update);
			RunLater();
			RunCoroutines(false);
			foreach (var b in behaviours.ToArray()) if (b.lateUpdate != null && Runs(b)) Guard(b.lateUpdate);
			RunCoroutines(true);
			Input.EndFrame();
			UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.EndFrame();
			foreach (var o in pendingDestroy.ToArray()) DestroyNow(o);
			pendingDestroy.Clear();
			// A requested scene is built at the end of the frame it was asked for, and its
			// AsyncOperation is done at once, whereas Unity loads it in the background over later
			// frames.
			while (pendingLoads.Count > 0)
			{
				var load = pendingLoads.Dequeue();
				LoadScene(load.Key);
				load.Value.isDone = true;
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				DestroyTree(go);
			}
			else if (o is Component c) { c.gameObject.components.Remove(c); Remove(c); }
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (var c in go.components) Remove(c);
			foreach (var child in go.transform.children) DestroyTree(child.gameObject);
		}

		static void Remove(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour b) behaviours.Remove(b);
			if (c is Collider col) colliders.Remove(col);
			if (c is Rigidbody rb) rigidbodies.Remove(rb);
		}

		internal static AsyncOperation RequestLoad(string name)
		{
			var op = new AsyncOperation();
			pendingLoads.Enqueue(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		internal static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
			foreach (var go in objects.ToArray())
				if (go.inScene && go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
			activeScene = name;
			loading = true;
			try { build(); }
			finally { loading = false; }
			var awake = pendingAwake.ToArray();
			pendingAwake.Clear();
			foreach (var b in awake) if (b.gameObject.activeInHierarchy) Awake(b);
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Fixed at 0.02 with no setter, whereas Unity lets a project change it.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		/// <summary>
		/// Returns the simulated frame time, not real time as in Unity, so it stops between frames
		/// and moves by exactly 1/60 s each frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
		internal static void Set(double now, float delta) { time = (float)now; deltaTime = delta; }
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction { public bool isDone { get; internal set; } }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
		internal double due;
		internal bool done;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestLoad(sceneName); }
	}
}
