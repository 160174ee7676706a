// Stand-in for DOTween (DG.Tweening): tweens and sequences that play from their creation and
// advance with the engine's frames; a tween inside a sequence is driven by that sequence.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	/// <summary>
	/// Only three eases exist in this stub, with OutQuad as the default as in DOTween; the real
	/// library offers many more.
	/// </summary>
	public enum Ease { OutQuad, InCubic, OutSine }

	public abstract class Tween
	{
		internal float duration, delay, time;
		internal int loops = 1, lastLoop = -1;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onUpdate;
		internal bool killed;

		/// <summary>Sets the state at time t of the given loop.</summary>
		internal abstract void goTo(float t, int loop);

		/// <summary>Advances a playing tween that no sequence drives; false once it has ended.</summary>
		internal bool advance(float dt)
		{
			time += dt;
			float t = time - delay;
			if (killed || t < 0)
				return !killed;
			if (loops != -1 && t >= duration * loops || duration <= 0)
			{
				goTo(duration, Math.Max(loops, 1) - 1);
				return false;
			}
			int loop = (int)(t / duration);
			if (lastLoop >= 0 && loop != lastLoop)
				goTo(duration, lastLoop);
			lastLoop = loop;
			goTo(t - loop * duration, loop);
			return true;
		}

		/// <summary>
		/// Play has an empty body here: each tween runs from its creation and cannot be paused,
		/// whereas the real Play resumes a paused tween.
		/// </summary>
		public void Play() { }
		public void Kill() => killed = true;

		/// <summary>Goes to the end and stops; a tween that loops for ever is left alone.</summary>
		public void Complete()
		{
			if (loops == -1 || killed)
				return;
			goTo(duration, loops - 1);
			killed = true;
		}
	}

	public class Tweener : Tween
	{
		readonly Func<Action<float>> starter;
		Action<float> setAt;

		/// <summary>starter reads the start value when the tween first moves, and gives the setter.</summary>
		internal Tweener(Func<Action<float>> starter, float duration)
		{
			this.starter = starter;
			this.duration = duration;
			DOTween.playing.Add(this);
		}

		internal override void goTo(float t, int loop)
		{
			if (setAt == null)
				setAt = starter();
			float p = duration > 0 ? Math.Min(t / duration, 1) : 1;
			switch (ease)
			{
				case Ease.InCubic: p = p * p * p; break;
				case Ease.OutSine: p = (float)Math.Sin(p * Math.PI / 2); break;
				default: p = 1 - (1 - p) * (1 - p); break;
			}
			setAt(p);
			onUpdate?.Invoke();
		}
	}

	public class Sequence : Tween
	{
		readonly List<(float start, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
		readonly Dictionary<int, int> firedInLoop = new Dictionary<int, int>();

		internal Sequence() => DOTween.playing.Add(this);

		public Sequence Append(Tween tween)
		{
			DOTween.playing.Remove(tween);
			items.Add((duration + tween.delay, tween, null));
			duration += tween.delay + tween.duration;
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			items.Add((duration, null, callback));
			return this;
		}

		internal override void goTo(float t, int loop)
		{
			for (int i = 0; i < items.Count && !killed; i++)
			{
				var (start, tween, callback) = items[i];
				if (t < start)
					break;
				if (tween != null)
					tween.goTo(Math.Min(t - start, tween.duration), loop);
				else if (!firedInLoop.TryGetValue(i, out int fired) || fired != loop)
				{
					firedInLoop[i] = loop;
					callback();
				}
			}
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> playing = new List<Tween>();

		/// <summary>
		/// Init does nothing in this stub; the real one sets up DOTween's settings and the object
		/// that updates its tweens.
		/// </summary>
		public static void Init() { }
		public static Sequence Sequence() => new Sequence();

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
			new Tweener(() => { float from = getter(); return p => setter(p == 1 ? endValue : from + (endValue - from) * p); }, duration);

		public static void KillAll()
		{
			foreach (Tween t in playing)
				t.killed = true;
			playing.Clear();
		}

		internal static void step(float dt)
		{
			foreach (Tween t in playing.ToArray())
				if (!t.advance(dt))
					playing.Remove(t);
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
			new Tweener(() => { Vector3 from = target.localScale; return p => { if (target) target.localScale = p == 1 ? endValue : from + (endValue - from) * p; }; }, duration);
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		/// <summary>
		/// Only a loop count is taken; the real SetLoops also accepts a loop type such as yoyo,
		/// while -1 means looping for ever in both.
		/// </summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
	}
}
