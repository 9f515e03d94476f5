// Stand-in for Unity's animation (AnimationCurve, Keyframe, AnimationClip, Animator): Hermite curves; an Animator runs a host-set state machine with game time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		float _time;
		float _value;
		float _inTangent;
		float _outTangent;

		public Keyframe(float time, float value)
		{
			_time = time;
			_value = value;
			_inTangent = 0f;
			_outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			_time = time;
			_value = value;
			_inTangent = inTangent;
			_outTangent = outTangent;
		}

		public float time
		{
			get { return _time; }
			set { _time = value; }
		}

		public float value
		{
			get { return _value; }
			set { _value = value; }
		}

		public float inTangent
		{
			get { return _inTangent; }
			set { _inTangent = value; }
		}

		public float outTangent
		{
			get { return _outTangent; }
			set { _outTangent = value; }
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> _keys = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public AnimationCurve()
		{
		}

		public Keyframe[] keys
		{
			get { return _keys.ToArray(); }
			set
			{
				_keys = new List<Keyframe>(value ?? new Keyframe[0]);
				_keys.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length
		{
			get { return _keys.Count; }
		}

		public Keyframe this[int index]
		{
			get { return _keys[index]; }
		}

		public int AddKey(float time, float value)
		{
			return AddKey(new Keyframe(time, value));
		}

		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < _keys.Count && _keys[i].time < key.time)
			{
				i++;
			}
			if (i < _keys.Count && _keys[i].time == key.time)
			{
				return -1;
			}
			_keys.Insert(i, key);
			return i;
		}

		// Clamped outside the keys (Unity's default wrap mode); cubic Hermite between two keys from the first key's
		// out tangent and the second's in tangent; an infinite tangent holds the first value (a step).
		public float Evaluate(float time)
		{
			if (_keys.Count == 0)
			{
				return 0f;
			}
			if (time <= _keys[0].time)
			{
				return _keys[0].value;
			}
			Keyframe last = _keys[_keys.Count - 1];
			if (time >= last.time)
			{
				return last.value;
			}
			int i = 1;
			while (_keys[i].time < time)
			{
				i++;
			}
			Keyframe k0 = _keys[i - 1];
			Keyframe k1 = _keys[i];
			float dt = k1.time - k0.time;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent) || dt <= 0f)
			{
				return k0.value;
			}
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			float m0 = k0.outTangent * dt;
			float m1 = k1.inTangent * dt;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * m0 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * m1;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
	}

	public class AnimationClip : Object
	{
		float _length;
		bool _isLooping;

		public float length
		{
			get { return _length; }
		}

		public bool isLooping
		{
			get { return _isLooping; }
		}

		// Not Unity: the host gives a clip its name, length and looping (Unity reads them from the asset).
		public AnimationClip(string name, float length, bool loop)
		{
			this.name = name;
			_length = length;
			_isLooping = loop;
		}

		public AnimationClip()
		{
		}
	}

	public struct AnimatorClipInfo
	{
		AnimationClip _clip;
		float _weight;

		internal AnimatorClipInfo(AnimationClip clip, float weight)
		{
			_clip = clip;
			_weight = weight;
		}

		public AnimationClip clip
		{
			get { return _clip; }
		}

		public float weight
		{
			get { return _weight; }
		}
	}

	// Layer 0 only. Setting a trigger takes effect at the next animation update (after the frame's Updates), where a
	// transition with that trigger from the current state (or from any state) is taken and the trigger consumed;
	// a state whose clip ends goes on by its exit transition, if it has one, else holds (or loops).
	public sealed class Animator : Behaviour
	{
		class State
		{
			public string name;
			public AnimationClip clip;
			public string exitTo;
		}

		class Transition
		{
			public string from;
			public string trigger;
			public string to;
		}

		List<State> _states = new List<State>();
		List<Transition> _transitions = new List<Transition>();
		[NonSerialized] List<string> _triggers = new List<string>();
		[NonSerialized] State _current;
		[NonSerialized] float _time;
		[NonSerialized] bool _subscribed;

		// Not Unity (the controller asset's part): a state playing a clip of its own name; the first state is the default.
		public void AddState(string stateName, float length)
		{
			AddState(stateName, stateName, length, false);
		}

		// Not Unity: a state playing a clip of another name (e.g. state "Open" playing "Treasure@Open").
		public void AddState(string stateName, string clipName, float length, bool loop)
		{
			State state = new State();
			state.name = stateName;
			state.clip = new AnimationClip(clipName, length, loop);
			_states.Add(state);
			if (_current == null)
			{
				_current = state;
				_time = 0f;
			}
		}

		// Not Unity: the trigger moves any state to toState.
		public void AddTransition(string trigger, string toState)
		{
			AddTransition(null, trigger, toState);
		}

		// Not Unity: the trigger moves fromState to toState.
		public void AddTransition(string fromState, string trigger, string toState)
		{
			Transition t = new Transition();
			t.from = fromState;
			t.trigger = trigger;
			t.to = toState;
			_transitions.Add(t);
		}

		// Not Unity: when fromState's clip has played once, go on to toState.
		public void AddExitTransition(string fromState, string toState)
		{
			State state = FindState(fromState);
			if (state != null)
			{
				state.exitTo = toState;
			}
		}

		public void Play(string stateName)
		{
			Play(stateName, -1, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer)
		{
			Play(stateName, layer, float.NegativeInfinity);
		}

		// A normalizedTime of -infinity keeps the time when the state is already playing, else starts it at 0.
		public void Play(string stateName, int layer, float normalizedTime)
		{
			State state = FindState(stateName);
			if (state == null || layer > 0)
			{
				Debug.LogWarning("Animator.GotoState: State could not be found");
				return;
			}
			if (float.IsNegativeInfinity(normalizedTime))
			{
				normalizedTime = state == _current ? NormalizedTime() : 0f;
			}
			_current = state;
			_time = normalizedTime * state.clip.length;
		}

		public void SetTrigger(string name)
		{
			if (!_triggers.Contains(name))
			{
				_triggers.Add(name);
			}
		}

		public void ResetTrigger(string name)
		{
			_triggers.Remove(name);
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			if (_current == null || layerIndex != 0)
			{
				return new AnimatorClipInfo[0];
			}
			return new AnimatorClipInfo[] { new AnimatorClipInfo(_current.clip, 1f) };
		}

		State FindState(string name)
		{
			for (int i = 0; i < _states.Count; i++)
			{
				if (_states[i].name == name || "Base Layer." + _states[i].name == name)
				{
					return _states[i];
				}
			}
			return null;
		}

		float NormalizedTime()
		{
			return _current.clip.length > 0f ? _time / _current.clip.length : 1f;
		}

		// As Unity 2017: enabling the animator starts it again from its default state with no triggers set.
		void OnEnable()
		{
			_current = _states.Count > 0 ? _states[0] : null;
			_time = 0f;
			_triggers.Clear();
			if (!_subscribed)
			{
				_subscribed = true;
				EngineHost.OnFrame += Tick;
			}
		}

		void OnDisable()
		{
			_subscribed = false;
			EngineHost.OnFrame -= Tick;
		}

		void Tick(float deltaTime)
		{
			if (this == null || !isActiveAndEnabled)
			{
				OnDisable();
				return;
			}
			if (_current == null)
			{
				return;
			}
			for (int i = 0; i < _transitions.Count; i++)
			{
				Transition t = _transitions[i];
				if ((t.from == null || t.from == _current.name) && _triggers.Contains(t.trigger))
				{
					State next = FindState(t.to);
					if (next != null)
					{
						_triggers.Remove(t.trigger);
						_current = next;
						_time = 0f;
						return;
					}
				}
			}
			_time += deltaTime;
			if (_current.exitTo != null && _time >= _current.clip.length)
			{
				State next = FindState(_current.exitTo);
				if (next != null)
				{
					_time -= _current.clip.length;
					_current = next;
				}
			}
		}
	}
}
