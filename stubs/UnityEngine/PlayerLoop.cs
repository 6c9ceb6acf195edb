// Stand-in for the Unity engine's player loop and coroutines: the host advances time by a step
// and runs that frame (Start, Update, coroutines), as the engine does each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		int waitFrame;
		float resumeAt;
		internal bool done;

		internal Coroutine(IEnumerator routine) { stack.Push(routine); }

		/// <summary>
		/// Resumes the routine when what it yielded is over; nothing yielded resumes in the frame it
		/// was yielded. A yielded IEnumerator runs nested at once.
		/// </summary>
		internal void Advance(bool first = false)
		{
			if (done) return;
			if (!first)
			{
				if (Time.frameCount <= waitFrame) return;
				// A tenth of a millisecond of slack absorbs the float sum of the frame steps.
				if (wait is WaitForSeconds && Time.time < resumeAt - 0.0001f) return;
				if (wait is CustomYieldInstruction && ((CustomYieldInstruction)wait).keepWaiting) return;
				if (wait is Coroutine && !((Coroutine)wait).done) return;
			}
			while (!done)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction))
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				wait = y;
				waitFrame = Time.frameCount;
				if (y is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}
	}

	public static class PlayerLoop
	{
		public const float DefaultStep = 1f / 30f;

		/// <summary>Advances time by one step and runs that frame.</summary>
		public static void Step(float deltaTime = DefaultStep)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			List<MonoBehaviour> live = Live();
			foreach (MonoBehaviour b in live.Where(b => !b.started))
			{
				if (!b.live || b.started) continue;
				b.started = true;
				MethodInfo start = Lifecycle.Find(b.GetType(), "Start", 0);
				IEnumerator routine = start == null ? null : Lifecycle.Invoke(b, start, new object[0]) as IEnumerator;
				if (routine != null) b.StartCoroutine(routine);
			}
			Lifecycle.Call(live.Where(b => b.live && b.started), "Update");
			foreach (MonoBehaviour b in Live())
			{
				foreach (Coroutine co in b.coroutines.ToArray()) co.Advance();
				b.coroutines.RemoveAll(co => co.done);
			}
		}

		/// <summary>Runs frames of the given step for that many seconds.</summary>
		public static void Run(float seconds, float step = DefaultStep)
		{
			for (float t = 0; t < seconds - step / 2; t += step) Step(step);
		}

		/// <summary>Destroys the whole scene and sets the clock back to zero (for a new scene).</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.scene.ToArray())
			{
				if (go.transform.parent == null) Object.Destroy(go);
			}
			GameObject.scene.Clear();
			Time.time = Time.deltaTime = 0;
			Time.frameCount = 0;
		}

		static List<MonoBehaviour> Live()
		{
			return GameObject.scene.ToArray().Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.live).ToList();
		}
	}

	/// <summary>The engine's calls into scripts: Awake, OnEnable, OnDisable and other magic methods, found by name.</summary>
	internal static class Lifecycle
	{
		static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

		internal static MethodInfo Find(Type type, string name, int parameters)
		{
			string key = type.FullName + "." + name + "/" + parameters;
			MethodInfo found;
			if (cache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
			}
			cache[key] = found;
			return found;
		}

		internal static object Invoke(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		internal static void Call(IEnumerable<Behaviour> behaviours, string name)
		{
			foreach (Behaviour b in behaviours.ToArray())
			{
				MethodInfo m = Find(b.GetType(), name, 0);
				if (m != null) Invoke(b, m, new object[0]);
			}
		}

		/// <summary>
		/// Brings every behaviour under the object in line with its activation: Awake once when it
		/// first becomes active, then OnEnable; OnDisable (and the end of its coroutines) when it
		/// stops being active.
		/// </summary>
		internal static void Refresh(GameObject go)
		{
			foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
			{
				if (go.activeInHierarchy && !b.awoken)
				{
					b.awoken = true;
					Call(new[] { b }, "Awake");
				}
				if (go.activeInHierarchy && !b.live && b.awoken)
				{
					b.live = true;
					Call(new[] { b }, "OnEnable");
				}
				else if (!go.activeInHierarchy && b.live)
				{
					b.Disable();
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
		}
	}
}
