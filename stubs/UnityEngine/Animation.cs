// Stand-in for Unity's Animator, AnimationCurve and Keyframe. There are no clips: the animation
// events the clips would raise are declared with AddEvent (stand-in only) and follow SetTrigger
// and SetBool.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		[Serializable]
		class AnimationEvent
		{
			public string Parameter;
			public float Delay;
			public string Method;
		}

		class PendingEvent
		{
			public Animator Animator;
			public float Remaining;
			public string Method;
		}

		static readonly List<PendingEvent> pending = new List<PendingEvent>();

		public float speed = 1f;
		[SerializeField] List<AnimationEvent> events = new List<AnimationEvent>();

		// When SetTrigger(parameter) or SetBool(parameter, true) is called, SendMessage(method) on
		// this object after delay seconds of clip time, which runs at speed times the frame time
		// while the animator is active and enabled.
		public void AddEvent(string parameter, float delay, string method)
		{
			events.Add(new AnimationEvent { Parameter = parameter, Delay = delay, Method = method });
		}

		public void SetTrigger(string name) { SetBool(name, true); }

		public void SetBool(string name, bool value)
		{
			if (!value) { return; }
			foreach (AnimationEvent e in events)
			{
				if (e.Parameter == name) { pending.Add(new PendingEvent { Animator = this, Remaining = e.Delay, Method = e.Method }); }
			}
		}

		// No event follows an integer parameter.
		public void SetInteger(string name, int value) { }

		internal static void Reset() { pending.Clear(); }

		internal static void Tick(float dt)
		{
			foreach (PendingEvent e in pending.ToArray())
			{
				if (e.Animator == null) { pending.Remove(e); continue; }
				if (!e.Animator.isActiveAndEnabled) { continue; }
				e.Remaining -= dt * e.Animator.speed;
				if (e.Remaining > 0f) { continue; }
				pending.Remove(e);
				e.Animator.gameObject.SendMessage(e.Method);
			}
		}
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	// Linear between keys, constant outside them.
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public int length { get { return keys.Length; } }

		public float Evaluate(float time)
		{
			if (time <= keys[0].time) { return keys[0].value; }
			for (int i = 1; i < keys.Length; i++)
			{
				if (time <= keys[i].time)
				{
					float span = keys[i].time - keys[i - 1].time;
					float t = span > 0f ? (time - keys[i - 1].time) / span : 1f;
					return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * t;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}
