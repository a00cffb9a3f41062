// Stand-in for Unity's UnityEvent system (UnityEngine.Events).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	internal class PersistentCall
	{
		[SerializeField] internal Object m_Target;
		[SerializeField] internal string m_MethodName;

		internal void Invoke(object[] dynamic)
		{
			if (m_Target == null || string.IsNullOrEmpty(m_MethodName)) return;
			// Methods are matched by name each time the event fires, trying one that takes the
			// event's single argument before a parameterless one, whereas Unity binds to the
			// method and argument mode saved with the call.
			if (dynamic != null && Call(1, dynamic[0])) return;
			Call(0, null);
		}

		bool Call(int count, object arg)
		{
			for (Type t = m_Target.GetType(); t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != m_MethodName) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length != count) continue;
					if (count == 1 && !(ReferenceEquals(arg, null) ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) continue;
					try { m.Invoke(m_Target, count == 1 ? new[] { arg } : null); }
					catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
					return true;
				}
			return false;
		}

	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		internal void AddPersistent(Object target, string method)
		{
			(m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>())).Add(new PersistentCall { m_Target = target, m_MethodName = method });
		}

		protected void InvokePersistent(object[] dynamic)
		{
			if (m_PersistentCalls == null) return;
			foreach (var call in m_PersistentCalls.ToArray()) call.Invoke(dynamic);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> calls;

		public void AddListener(UnityAction call) { (calls ?? (calls = new List<UnityAction>())).Add(call); }
		public void Invoke()
		{
			InvokePersistent(null);
			if (calls != null) foreach (var call in calls.ToArray()) call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> calls;

		public void AddListener(UnityAction<T0> call) { (calls ?? (calls = new List<UnityAction<T0>>())).Add(call); }
		public void Invoke(T0 arg0)
		{
			InvokePersistent(new object[] { arg0 });
			if (calls != null) foreach (var call in calls.ToArray()) call(arg0);
		}
	}
}
