// Stand-in for UnityEngine.Coroutine, YieldInstruction, WaitForSeconds and
// CustomYieldInstruction: the coroutine runner that the frame loop advances.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A Coroutine runs nested enumerators on a stack at once, and any other yield is waited on.
	/// Ready allows no resume before the next frame. An exception is logged and ends the coroutine.
	/// </summary>
	public class YieldInstruction
	{
	}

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
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingOn;
		float resumeTime;
		int resumeFrame;
		internal bool finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			root = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal void Stop()
		{
			finished = true;
			stack.Clear();
			owner.coroutines.Remove(this);
		}

		internal bool Ready()
		{
			if (finished) return false;
			if (Time.frameCount < resumeFrame) return false;
			switch (waitingOn)
			{
				case null: return true;
				case WaitForSeconds _: return Time.time >= resumeTime - 1e-5f;
				case Coroutine c: return c.finished;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction cy: return !cy.keepWaiting;
				default: return true;
			}
		}

		// Runs the routine until it yields something that has to be waited for, or ends.
		internal void Step()
		{
			while (!finished)
			{
				if (owner.destroyed) { Stop(); return; }
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (finished) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction))
				{
					stack.Push(nested);
					continue;
				}
				waitingOn = y;
				resumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds w) resumeTime = Time.time + w.seconds;
				return;
			}
		}
	}
}
