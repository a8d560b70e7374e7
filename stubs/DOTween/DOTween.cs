// Stand-in for DOTween (DG.Tweening): tweens and sequences advanced by the frame time in
// Engine.Step; start values are read on the first update; eases are Linear and OutQuad (the only
// ones set); OnComplete runs once at the end; a killed tween or one whose target was destroyed
// stops silently.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	// Unset means DOTween's default, OutQuad.
	public enum Ease { Unset, Linear, OutQuad }

	public abstract class Tween
	{
		internal object target;
		internal float duration;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal bool killed;
		float elapsed;
		bool started;
		bool completed;

		protected abstract void Begin();
		protected abstract void Apply(float elapsedTime);

		// Moves to this time since the start; true once complete.
		internal bool Goto(float time)
		{
			if (completed) { return true; }
			UnityEngine.Object unity_target = target as UnityEngine.Object;
			if (!ReferenceEquals(unity_target, null) && unity_target == null) { killed = true; }
			if (killed) { return true; }
			if (!started) { started = true; Begin(); }
			elapsed = Math.Min(time, duration);
			Apply(elapsed);
			if (elapsed < duration) { return false; }
			completed = true;
			if (onComplete != null) { onComplete(); }
			return true;
		}

		internal bool Advance(float dt) { return Goto(elapsed + dt); }

		internal float Eased(float time)
		{
			float t = duration > 0f ? Math.Min(time / duration, 1f) : 1f;
			return ease == Ease.Linear ? t : 1f - (1f - t) * (1f - t);
		}
	}

	public class Tweener : Tween
	{
		readonly Action begin;
		readonly Action<float> apply;

		// apply gets the eased progress 0..1.
		internal Tweener(object target, float duration, Action begin, Action<float> apply)
		{
			this.target = target;
			this.duration = duration;
			this.begin = begin;
			this.apply = apply;
		}

		protected override void Begin() { begin(); }
		protected override void Apply(float elapsedTime) { apply(Eased(elapsedTime)); }
	}

	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

		public Sequence() { ease = Ease.Linear; }

		internal void Add(float at, Tween tween)
		{
			DOTween.active.Remove(tween);
			items.Add(new KeyValuePair<float, Tween>(at, tween));
			duration = Math.Max(duration, at + tween.duration);
		}

		protected override void Begin() { }

		protected override void Apply(float elapsedTime)
		{
			float time = Eased(elapsedTime) * duration;
			foreach (KeyValuePair<float, Tween> item in items)
			{
				if (time >= item.Key) { item.Value.Goto(time - item.Key); }
			}
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> active = new List<Tween>();

		internal static T Play<T>(T tween) where T : Tween { active.Add(tween); return tween; }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			float start = 0f;
			return Play(new Tweener(null, duration, () => start = getter(), t => setter(start + (endValue - start) * t)));
		}

		public static Sequence Sequence() { return Play(new Sequence()); }

		/// <summary>
		/// Unlike DOTween's Kill, this stub takes no complete argument, so a tween killed here
		/// never runs its OnComplete.
		/// </summary>
		internal static int Kill(object target)
		{
			int count = 0;
			foreach (Tween tween in active.ToArray())
			{
				if (tween.target == target) { tween.killed = true; active.Remove(tween); count++; }
			}
			return count;
		}

		internal static void Reset() { active.Clear(); }

		/// <summary>
		/// Tweens move only when Tick is called with a frame time, unlike DOTween, which advances
		/// its playing tweens itself every frame.
		/// </summary>
		internal static void Tick(float dt)
		{
			foreach (Tween tween in active.ToArray())
			{
				if (tween.killed || tween.Advance(dt)) { active.Remove(tween); }
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t); return s; }
		public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t); return s; }
	}

	public static class ShortcutExtensions
	{
		// No snapping: every caller passes false.
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			Vector3 start = Vector3.zero;
			return DOTween.Play(new Tweener(target, duration, () => start = target.position, t => target.position = start + (endValue - start) * t));
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
		{
			Quaternion start = Quaternion.identity;
			return DOTween.Play(new Tweener(target, duration, () => start = target.rotation, t => target.rotation = Slerp(start, Quaternion.Euler(endValue), t)));
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
		{
			Quaternion start = Quaternion.identity;
			return DOTween.Play(new Tweener(target, duration, () => start = target.localRotation, t => target.localRotation = Slerp(start, Quaternion.Euler(endValue), t)));
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = Vector3.zero;
			return DOTween.Play(new Tweener(target, duration, () => start = target.localScale, t => target.localScale = start + (endValue - start) * t));
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
		{
			float start = 0f;
			return DOTween.Play(new Tweener(target, duration, () => start = target.GetFloat(property), t => target.SetFloat(property, start + (endValue - start) * t)));
		}

		// Shortest-path spherical interpolation of two rotations.
		static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0f) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); dot = -dot; }
			float wa = 1f - t, wb = t;
			if (dot < 0.9995f)
			{
				double angle = Math.Acos(dot);
				wa = (float)(Math.Sin((1f - t) * angle) / Math.Sin(angle));
				wb = (float)(Math.Sin(t * angle) / Math.Sin(angle));
			}
			Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		// Drops the tweens on this target without completing them.
		public static int DOKill(this Component target) { return DOTween.Kill(target); }
	}
}
