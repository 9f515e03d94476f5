// Stand-in for Unity's yield instructions, Coroutine and AsyncOperation (UnityEngine)
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		Func<bool> _predicate;

		public WaitUntil(Func<bool> predicate)
		{
			_predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !_predicate(); }
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal string _methodName;
		internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal bool _done;
		// what the coroutine waits for: 0 next frame, 1 seconds, 2 end of frame, 3 another coroutine, 4 async operation
		internal int _waitKind;
		internal int _waitFrame;
		internal double _waitTime;
		internal Coroutine _waitCoroutine;
		internal AsyncOperation _waitOperation;

		internal Coroutine()
		{
		}
	}

	/// <summary>
	/// Unlike Unity's AsyncOperation, this stub has no completed event; callers can only poll
	/// isDone or yield it.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool _isDone;
		internal float _progress;

		public bool isDone
		{
			get { return _isDone; }
		}

		public float progress
		{
			get { return _progress; }
		}

		public bool allowSceneActivation { get; set; } = true;

		public int priority { get; set; }
	}
}
