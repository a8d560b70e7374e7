// Stand-in for Unity's Component, Behaviour and MonoBehaviour, with coroutines and Invoke (run by
// Engine.Step) and the yield instructions they understand.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (owner != null)
					Engine.Refresh(this as MonoBehaviour);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && owner.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		// Lifecycle as Engine sees it: Awake sent, OnEnable sent without a matching OnDisable, Start sent.
		[NonSerialized] internal bool awoken, enableSent, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		/// <summary>
		/// A name with no parameterless method gives null here with nothing logged; Unity logs an
		/// error that the coroutine couldn't be started.
		/// </summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = Engine.FindMethod(GetType(), methodName);
			return method == null ? null : StartCoroutine((IEnumerator)method.Invoke(this, null));
		}

		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(c => c == routine); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(c => c.routine == routine); }

		/// <summary>
		/// An unknown method name is dropped silently when due, as Engine.Send finds nothing; Unity
		/// logs an error for it instead.
		/// </summary>
		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.PendingInvoke { target = this, method = methodName, time = Time.time + time }); }
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	// A running coroutine: a stack of enumerators (nested IEnumerator yields run inside their caller).
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal float resumeTime;
		internal int frame;
		internal bool endOfFrame, done;
		internal Coroutine waitFor;
	}
}
