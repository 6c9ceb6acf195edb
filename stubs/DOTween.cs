// Stands in for DOTween (DG.Tweening), the tweening library: sequences, tweeners, the eases and
// shortcut extensions the game calls. Tweens are advanced frame by frame by a hidden MonoBehaviour.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, OutBack, InBack, OutElastic }

	public abstract class Tween
	{
		internal object target;
		internal Ease ease = Ease.Linear;
		internal TweenCallback onComplete;
		internal float duration, delay, elapsedDelay, position;
		internal int loops = 1, completedLoops;
		internal bool playing = true, started, complete, killed;

		internal virtual void Startup() { }
		internal abstract void Render(float pos);
		internal virtual void Restart() { }

		// Advances a root tween (not one inside a sequence) by dt seconds.
		internal void Tick(float dt)
		{
			if (!playing || complete || killed) return;
			if (elapsedDelay < delay)
			{
				elapsedDelay += dt;
				if (elapsedDelay < delay) return;
				dt = elapsedDelay - delay;
			}
			if (!started) { started = true; Startup(); }
			position += dt;
			while (position >= duration)
			{
				Render(duration);
				if (killed) return;
				if (loops != -1 && ++completedLoops >= loops) { Complete(); return; }
				if (duration <= 0) return;
				position -= duration;
				Restart();
			}
			Render(position);
		}

		// Moves a tween owned by a sequence to its local time t.
		internal void Nested(float t)
		{
			if (complete) return;
			if (!started) { started = true; Startup(); }
			Render(Math.Min(t, duration));
			if (t >= duration) Complete();
		}

		void Complete()
		{
			complete = true;
			if (onComplete != null) onComplete();
		}

		public Tween Play() { playing = true; return this; }

		public CustomYieldInstruction WaitForCompletion() { return new WaitForTween(this); }

		class WaitForTween : CustomYieldInstruction
		{
			readonly Tween tween;
			public WaitForTween(Tween tween) { this.tween = tween; }
			public override bool keepWaiting { get { return !tween.complete && !tween.killed; } }
		}
	}

	public class Tweener : Tween
	{
		readonly Action capture;
		readonly Action<float> apply;

		internal Tweener(object target, float duration, Action capture, Action<float> apply)
		{
			this.target = target; this.duration = duration; this.capture = capture; this.apply = apply;
		}

		internal override void Startup() { capture(); }
		internal override void Render(float pos) { apply(EaseCurve.Evaluate(ease, duration > 0 ? pos / duration : 1)); }
	}

	public class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

		public Sequence Append(Tween t)
		{
			DOTween.tweens.Remove(t);
			items.Add(new KeyValuePair<float, Tween>(duration + t.delay, t));
			duration += t.delay + t.duration;
			return this;
		}

		public Sequence AppendInterval(float interval) { duration += interval; return this; }

		internal override void Render(float pos)
		{
			foreach (var item in items)
			{
				if (pos < item.Key) break;
				item.Value.Nested(pos - item.Key);
			}
		}

		// A restarted loop puts its tweens back at their start, last first.
		internal override void Restart()
		{
			for (int i = items.Count - 1; i >= 0; i--)
			{
				Tween t = items[i].Value;
				t.complete = false;
				if (t.started) t.Render(0);
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class ShortcutExtensions
	{
		public static int DOKill(this Component target)
		{
			int n = 0;
			foreach (Tween t in DOTween.tweens)
				if (t.target == (object)target && !t.killed) { t.killed = true; n++; }
			return n;
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = Vector3.zero;
			return DOTween.Add(new Tweener(target, duration, () => from = target.localScale,
				e => target.localScale = from + (endValue - from) * e));
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
		{
			Vector2 from = Vector2.zero;
			return DOTween.Add(new Tweener(target, duration, () => from = target.sizeDelta,
				e => target.sizeDelta = from + (endValue - from) * e));
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenRunner runner;

		public static Sequence Sequence() { return Add(new Sequence()); }

		internal static T Add<T>(T t) where T : Tween
		{
			if (runner == null)
			{
				tweens.Clear();
				var go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<DOTweenRunner>();
			}
			tweens.Add(t);
			return t;
		}

		internal static void Update(float dt)
		{
			foreach (Tween t in tweens.ToArray()) t.Tick(dt);
			tweens.RemoveAll(t => t.complete || t.killed);
		}
	}

	class DOTweenRunner : MonoBehaviour
	{
		void Update() { DOTween.Update(Time.deltaTime); }
	}

	static class EaseCurve
	{
		const float S = 1.70158f;

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.OutBack: t -= 1; return t * t * ((S + 1) * t + S) + 1;
				case Ease.InBack: return t * t * ((S + 1) * t - S);
				case Ease.OutElastic:
					if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
					const float p = 0.3f;
					return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - p / 4) * (2 * Math.PI) / p)) + 1;
				default: return t;
			}
		}
	}
}
