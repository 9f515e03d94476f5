// Stand-in for Unity's UnityAction and UnityEvent (UnityEngine.Events)
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] internal List<Delegate> _listeners = new List<Delegate>();

		protected void AddDelegate(Delegate call)
		{
			if (call != null)
			{
				_listeners.Add(call);
			}
		}

		protected void RemoveDelegate(Delegate call)
		{
			for (int i = _listeners.Count - 1; i >= 0; i--)
			{
				if (_listeners[i].Equals(call))
				{
					_listeners.RemoveAt(i);
				}
			}
		}

		public void RemoveAllListeners()
		{
			_listeners.Clear();
		}

		protected Delegate[] Snapshot()
		{
			return _listeners.ToArray();
		}

		// a copy for Instantiate: listeners on objects of the cloned hierarchy call the clones
		internal UnityEventBase CloneRemapped(Dictionary<object, object> map)
		{
			UnityEventBase copy = (UnityEventBase)MemberwiseClone();
			copy._listeners = new List<Delegate>();
			for (int i = 0; i < _listeners.Count; i++)
			{
				Delegate d = _listeners[i];
				object target;
				if (d.Target != null && map.TryGetValue(d.Target, out target))
				{
					d = Delegate.CreateDelegate(d.GetType(), target, d.Method);
				}
				copy._listeners.Add(d);
			}
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			AddDelegate(call);
		}

		public void RemoveListener(UnityAction call)
		{
			RemoveDelegate(call);
		}

		public void Invoke()
		{
			Delegate[] calls = Snapshot();
			for (int i = 0; i < calls.Length; i++)
			{
				((UnityAction)calls[i])();
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			AddDelegate(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			RemoveDelegate(call);
		}

		public void Invoke(T0 arg0)
		{
			Delegate[] calls = Snapshot();
			for (int i = 0; i < calls.Length; i++)
			{
				((UnityAction<T0>)calls[i])(arg0);
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call)
		{
			AddDelegate(call);
		}

		public void RemoveListener(UnityAction<T0, T1> call)
		{
			RemoveDelegate(call);
		}

		public void Invoke(T0 arg0, T1 arg1)
		{
			Delegate[] calls = Snapshot();
			for (int i = 0; i < calls.Length; i++)
			{
				((UnityAction<T0, T1>)calls[i])(arg0, arg1);
			}
		}
	}
}
