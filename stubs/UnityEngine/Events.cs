// Stand-in for Unity's UnityEvent (UnityEngine.Events): runtime listeners added in code, plus
// persistent ones (★ AddPersistentListener: target object and method name, like the inspector's),
// which Instantiate copies and points at the copied target.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class PersistentCall
	{
		public Object Target;
		public string MethodName;

		// Calls the method, taking no argument, on the target (a component or a GameObject).
		public void Invoke()
		{
			if (Target == null) { return; }
			for (Type type = Target.GetType(); type != null; type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method != null) { method.Invoke(Target, null); return; }
			}
			throw new MissingMethodException(Target.GetType().Name, MethodName);
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		public List<PersistentCall> PersistentCalls = new List<PersistentCall>();

		// ★ Binds a method without arguments as the inspector does.
		public void AddPersistentListener(Object target, string methodName)
		{
			PersistentCalls.Add(new PersistentCall { Target = target, MethodName = methodName });
		}

		protected void InvokePersistent()
		{
			foreach (PersistentCall call in PersistentCalls.ToArray()) { call.Invoke(); }
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> calls;
		List<UnityAction> Calls { get { return calls ?? (calls = new List<UnityAction>()); } }

		public void AddListener(UnityAction call) { Calls.Add(call); }
		public void RemoveListener(UnityAction call) { Calls.Remove(call); }
		public void RemoveAllListeners() { Calls.Clear(); }

		public void Invoke()
		{
			InvokePersistent();
			foreach (UnityAction call in Calls.ToArray()) { call(); }
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0>> calls;
		List<UnityAction<T0>> Calls { get { return calls ?? (calls = new List<UnityAction<T0>>()); } }

		public void AddListener(UnityAction<T0> call) { Calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Calls.Remove(call); }
		public void RemoveAllListeners() { Calls.Clear(); }

		public void Invoke(T0 arg0)
		{
			InvokePersistent();
			foreach (UnityAction<T0> call in Calls.ToArray()) { call(arg0); }
		}
	}
}
