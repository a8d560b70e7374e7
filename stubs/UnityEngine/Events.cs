// Stand-in for Unity's UnityEvent (UnityEngine.Events): listeners added in code, called in order;
// they are runtime listeners, so Instantiate does not copy them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] List<UnityAction> calls;
		List<UnityAction> Calls { get { return calls ?? (calls = new List<UnityAction>()); } }

		public void AddListener(UnityAction call) { Calls.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in Calls.ToArray()) { call(); }
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		[NonSerialized] List<UnityAction<T0>> calls;
		List<UnityAction<T0>> Calls { get { return calls ?? (calls = new List<UnityAction<T0>>()); } }

		public void AddListener(UnityAction<T0> call) { Calls.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in Calls.ToArray()) { call(arg0); }
		}
	}
}
