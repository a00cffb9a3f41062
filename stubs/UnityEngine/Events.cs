// Stand-in for Unity's UnityEvent system (UnityEngine.Events).
using System;
using System.Collections.Generic;
using System.Globalization;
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
		[SerializeField] internal string m_Argument;
		[SerializeField] internal string m_ArgumentType;
		[SerializeField] internal Object m_ObjectArgument;

		object Argument()
		{
			var c = CultureInfo.InvariantCulture;
			switch (m_ArgumentType)
			{
				case "int": return int.Parse(m_Argument, c);
				case "float": return float.Parse(m_Argument, c);
				case "bool": return bool.Parse(m_Argument);
				case "object": return m_ObjectArgument;
				default: return m_Argument;
			}
		}

		internal void Invoke(object[] dynamic)
		{
			if (m_Target == null || string.IsNullOrEmpty(m_MethodName)) return;
			bool stored = !string.IsNullOrEmpty(m_ArgumentType);
			object arg = stored ? Argument() : dynamic != null ? dynamic[0] : null;
			if ((stored || dynamic != null) && Call(1, arg)) return;
			if (!stored) Call(0, null);
		}

		bool Call(int count, object arg)
		{
			for (Type t = m_Target.GetType(); t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != m_MethodName) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length != count) continue;
					object v = arg;
					if (count == 1 && !Fits(ps[0].ParameterType, ref v)) continue;
					try { m.Invoke(m_Target, count == 1 ? new[] { v } : null); }
					catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
					return true;
				}
			return false;
		}

		static bool Fits(Type p, ref object v)
		{
			if (ReferenceEquals(v, null)) return !p.IsValueType;
			if (p.IsInstanceOfType(v)) return true;
			if (!p.IsPrimitive || !(v is IConvertible)) return false;
			try { v = Convert.ChangeType(v, p, CultureInfo.InvariantCulture); return true; } catch (Exception) { return false; }
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		internal void AddPersistent(Object target, string method, object argument)
		{
			var call = new PersistentCall { m_Target = target, m_MethodName = method, m_Argument = "", m_ArgumentType = "" };
			if (argument is Object o) { call.m_ObjectArgument = o; call.m_ArgumentType = "object"; }
			else if (argument != null)
			{
				call.m_ArgumentType = argument is string ? "string" : argument is bool ? "bool" : argument is int ? "int" : "float";
				call.m_Argument = Convert.ToString(argument, CultureInfo.InvariantCulture);
			}
			(m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>())).Add(call);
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
