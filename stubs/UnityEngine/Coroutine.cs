// Stand-in for the engine's coroutine scheduler and yield instructions (Coroutine, WaitForSeconds on scaled time,
// WaitForEndOfFrame, AsyncOperation). A coroutine runs synchronously up to its first yield; Host resumes the rest.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone => done;
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal string methodName;
		internal bool done;
		object waitingOn;
		float resumeAt;
		int yieldFrame;
		internal bool atEndOfFrame;

		Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
		internal IEnumerator Top => stack.Count > 0 ? stack.Peek() : null;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner == null || owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner?.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine);
			owner.routines.Add(c);
			Host.Routines.Add(c);
			c.Advance();
			return c;
		}

		internal void Stop()
		{
			done = true;
			owner.routines.Remove(this);
			Host.Routines.Remove(this);
		}

		/// <summary>True when what it waits on lets it continue now.</summary>
		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			if (atEndOfFrame) return endOfFrame;
			if (endOfFrame || Time.frameCount <= yieldFrame) return false;
			switch (waitingOn)
			{
				case WaitForSeconds _: return Time.time >= resumeAt;
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				case WWW w: return w.isDone;
				default: return true;
			}
		}

		internal void Advance()
		{
			atEndOfFrame = false;
			waitingOn = null;
			while (!done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (System.Exception e) { Debug.LogException(e); Stop(); return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				waitingOn = y;
				yieldFrame = Time.frameCount;
				if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				atEndOfFrame = y is WaitForEndOfFrame;
				return;
			}
			if (!done) Stop();
		}
	}
}
