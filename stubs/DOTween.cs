// Small working replacement of DOTween (DG.Tweening): transform tweens and sequences that run over scaled
// time each frame, updated by a hidden behaviour as DOTween's own are.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, OutCubic, OutBounce }

	public class DOTween
	{
		internal static List<Tween> running = new List<Tween>();
		static GameObject runner;

		public static Sequence Sequence() { return add(new Sequence()); }

		internal static T add<T>(T tween) where T : Tween
		{
			running.Add(tween);
			if (runner == null)
			{
				runner = new GameObject("[DOTween]");
				runner.AddComponent<TweenRunner>();
			}
			return tween;
		}

		internal static void clear() { running.Clear(); }

		internal static void update(float dt)
		{
			foreach (Tween t in running.ToArray())
			{
				if (!running.Contains(t) || t.paused) continue;
				if (t.target is not null && t.target == null)
				{
					running.Remove(t);
					continue;
				}
				t.goTo(t.elapsed + dt);
				if (t.elapsed < t.duration) continue;
				running.Remove(t);
				if (t.onComplete != null) t.onComplete();
			}
		}
	}

	class TweenRunner : MonoBehaviour
	{
		void Update() { DOTween.update(Time.deltaTime); }
	}

	public class Tween
	{
		public TweenCallback onComplete;
		internal Transform target;
		internal float duration, elapsed;
		internal bool started, paused;
		internal Ease ease;

		internal void goTo(float t)
		{
			if (!started) startup();
			started = true;
			elapsed = Math.Min(t, duration);
			apply(elapsed);
		}

		internal virtual void startup() { }
		internal virtual void apply(float t) { }

		internal float eased(float k)
		{
			if (ease == Ease.OutCubic) return 1 - (1 - k) * (1 - k) * (1 - k);
			if (ease != Ease.OutBounce) return k;
			if (k < 1 / 2.75f) return 7.5625f * k * k;
			if (k < 2 / 2.75f) return 7.5625f * (k -= 1.5f / 2.75f) * k + 0.75f;
			if (k < 2.5f / 2.75f) return 7.5625f * (k -= 2.25f / 2.75f) * k + 0.9375f;
			return 7.5625f * (k -= 2.625f / 2.75f) * k + 0.984375f;
		}
	}

	/// <summary>Moves one Vector3 of a transform from its value at the start to the end value.</summary>
	public class Tweener : Tween
	{
		static System.Random shakeRandom = new System.Random();
		internal Func<Vector3> get;
		internal Action<Vector3> set;
		internal Vector3 from, to;
		internal bool yOnly;
		internal float shakeStrength;

		internal override void startup()
		{
			from = get();
			if (yOnly) to = new Vector3(from.x, to.y, from.z);
		}

		internal override void apply(float t)
		{
			float k = duration > 0 ? t / duration : 1;
			if (shakeStrength > 0)
				set(k <= 0 || k >= 1 ? from : from + new Vector3((float)shakeRandom.NextDouble() * 2 - 1, (float)shakeRandom.NextDouble() * 2 - 1) * shakeStrength);
			else
				set(from + (to - from) * eased(k));
		}
	}

	/// <summary>A timeline: appends one after another, inserts at their time, callbacks in place.</summary>
	public class Sequence : Tween
	{
		class Item
		{
			public float at;
			public Tween tween;
			public TweenCallback callback;
			public bool done;
		}

		List<Item> items = new List<Item>();

		public Sequence Append(Tween t) { return Insert(duration, t); }
		public Sequence AppendInterval(float interval) { duration += interval; return this; }
		public Sequence AppendCallback(TweenCallback callback) { items.Add(new Item { at = duration, callback = callback }); return this; }

		public Sequence Insert(float atPosition, Tween t)
		{
			DOTween.running.Remove(t);
			items.Add(new Item { at = atPosition, tween = t });
			duration = Math.Max(duration, atPosition + t.duration);
			return this;
		}

		internal override void apply(float t)
		{
			foreach (Item item in items)
			{
				if (t < item.at || item.done) continue;
				if (item.tween == null)
				{
					item.done = true;
					item.callback();
					continue;
				}
				if (item.tween.target is not null && item.tween.target == null) continue;
				item.tween.goTo(t - item.at);
				if (item.tween.elapsed < item.tween.duration) continue;
				item.done = true;
				if (item.tween.onComplete != null) item.tween.onComplete();
			}
		}
	}

	public static class ShortcutExtensions
	{
		static Tweener make(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration)
		{
			return DOTween.add(new Tweener { target = target, get = get, set = set, to = to, duration = duration });
		}

		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) { return make(t, () => t.position, v => t.position = v, endValue, duration); }
		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) { return make(t, () => t.localPosition, v => t.localPosition = v, endValue, duration); }
		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) { return make(t, () => t.localScale, v => t.localScale = v, endValue, duration); }

		public static Tweener DOMoveY(this Transform t, float endValue, float duration)
		{
			Tweener tw = t.DOMove(new Vector3(0, endValue), duration);
			tw.yOnly = true;
			return tw;
		}

		/// <summary>Shakes around the start position and ends where it began.</summary>
		public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
		{
			Tweener tw = t.DOMove(Vector3.zero, duration);
			tw.shakeStrength = strength;
			return tw;
		}

		public static int DORestart(this Transform t, bool includeDelay) { return rewind(t, false); }
		public static int DORewind(this Transform t, bool includeDelay) { return rewind(t, true); }

		static int rewind(Transform t, bool pause)
		{
			int n = 0;
			foreach (Tween tw in DOTween.running)
			{
				if (tw.target != t) continue;
				tw.goTo(0);
				tw.paused = pause;
				n++;
			}
			return n;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

		/// <summary>Plays from the given value to the current one.</summary>
		public static T From<T>(this T t) where T : Tweener
		{
			t.from = t.to;
			t.to = t.get();
			t.started = true;
			t.set(t.from);
			return t;
		}
	}
}
