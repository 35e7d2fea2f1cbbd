// Stand-in for the Unity engine: coroutines and every yield form the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		bool completedRaised;
		public virtual bool isDone { get; protected set; }
		public virtual float progress { get; protected set; }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		public event Action<AsyncOperation> completed;
		protected void RaiseCompleted()
		{
			if (completedRaised) return;
			completedRaised = true;
			completed?.Invoke(this);
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal IEnumerator root;
		internal string rootName;
		internal object waitingOn;
		internal int yieldFrame;
		internal float waitUntil;
		internal bool done;
		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		static readonly Regex IteratorName = new Regex("<(.+?)>d__");

		internal static string MethodNameOf(IEnumerator routine)
		{
			Match m = IteratorName.Match(routine.GetType().Name);
			return m.Success ? m.Groups[1].Value : routine.GetType().Name;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var c = new Coroutine { owner = owner, root = routine, rootName = name };
			c.stack.Push(routine);
			running.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in running.ToArray())
				if (ReferenceEquals(c.owner, owner) && !c.done && match(c)) Finish(c);
		}

		internal static void StopOwnedBy(GameObject go)
		{
			foreach (Coroutine c in running.ToArray())
				if (c.owner != null && ReferenceEquals(c.owner.gameObject, go)) Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			c.stack.Clear();
			running.Remove(c);
		}

		// Runs the coroutine until its next yield; nested IEnumerators run inline.
		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				if (c.owner == null || c.stack.Count == 0) { Finish(c); return; }
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (!moved)
				{
					c.stack.Pop();
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator nested && !(cur is CustomYieldInstruction))
				{
					c.stack.Push(nested);
					continue;
				}
				c.waitingOn = cur;
				c.yieldFrame = Time.frameCount;
				if (cur is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame, bool fixedStep)
		{
			object w = c.waitingOn;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (w is WaitForFixedUpdate) return fixedStep;
			if (endOfFrame || fixedStep) return false;
			switch (w)
			{
				case null: return Time.frameCount > c.yieldFrame;
				case WaitForSeconds _: return Time.time >= c.waitUntil;
				case CustomYieldInstruction y: return !y.keepWaiting;
				case AsyncOperation op: return op.isDone;
				case Coroutine other: return other.done;
				default: return Time.frameCount > c.yieldFrame;
			}
		}

		internal static void Resume(bool endOfFrame = false, bool fixedStep = false)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done) continue;
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
				bool ready;
				try { ready = Ready(c, endOfFrame, fixedStep); }
				catch (Exception e) { Debug.LogException(e); Finish(c); continue; }
				if (ready) Advance(c);
			}
		}

		internal static void Clear() { foreach (Coroutine c in running.ToArray()) Finish(c); }
	}
}
