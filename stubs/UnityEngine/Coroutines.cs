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

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; protected set; }
		public virtual float progress { get; protected set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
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
			var c = new Coroutine { owner = owner, rootName = name };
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

		static bool Ready(Coroutine c)
		{
			object w = c.waitingOn;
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

		internal static void Resume()
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done) continue;
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
				bool ready;
				try { ready = Ready(c); }
				catch (Exception e) { Debug.LogException(e); Finish(c); continue; }
				if (ready) Advance(c);
			}
		}

		internal static void Clear() { foreach (Coroutine c in running.ToArray()) Finish(c); }
	}
}
