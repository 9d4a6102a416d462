// Stand-in for UnityEngine's coroutine types (Coroutine, YieldInstruction, WaitForSeconds,
// CustomYieldInstruction, AsyncOperation, ResourceRequest). A coroutine runs to its first yield when started,
// then once a frame in EngineLoop when its wait is over: null or any other value = next frame, WaitForSeconds =
// game time, an IEnumerator = run nested, a Coroutine = until it ends, CustomYieldInstruction (WWW) = while
// keepWaiting, AsyncOperation = until isDone. It ends with its owner (destroyed or deactivated) or on an exception.
using System;
using System.Collections;
using System.Collections.Generic;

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

		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool _done;

		public bool isDone { get { return _done; } }

		public float progress { get { return _done ? 1f : 0f; } }

	}

	// Resources.LoadAsync's answer: done at once.
	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		object _wait;
		double _wait_until;
		int _last_frame = -1;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			_stack.Push(routine);
		}

		internal void stop()
		{
			done = true;
			_stack.Clear();
			owner._coroutines.Remove(this);
		}

		// Once a frame from EngineLoop: never twice in one frame, nor in the frame of the last step.
		internal void tick()
		{
			if (done) return;
			if (!Object.alive(owner) || !owner.gameObject.activeInHierarchy)
			{
				stop();
				return;
			}
			if (_last_frame >= EngineLoop.frameCount || !ready()) return;
			step();
		}

		bool ready()
		{
			if (_wait is WaitForSeconds) return EngineLoop.time + 1e-6 >= _wait_until;
			if (_wait is Coroutine co) return co.done;
			if (_wait is CustomYieldInstruction cy) return !cy.keepWaiting;
			if (_wait is AsyncOperation op) return op.isDone;
			return true;
		}

		internal void step()
		{
			_last_frame = EngineLoop.frameCount;
			_wait = null;
			while (!done)
			{
				IEnumerator top = _stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e, owner);
					stop();
					return;
				}
				if (done) return;
				if (!moved)
				{
					_stack.Pop();
					if (_stack.Count == 0)
					{
						stop();
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction))
				{
					_stack.Push(nested);
					continue;
				}
				_wait = y;
				if (y is WaitForSeconds w) _wait_until = EngineLoop.time + w.seconds;
				return;
			}
		}
	}
}
