// Stand-in for Unity's GameObject (UnityEngine)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public class GameObject : Object
	{
		[NonSerialized] internal List<Component> _components = new List<Component>();
		[NonSerialized] internal Transform _transform;
		[NonSerialized] internal bool _activeSelf = true;
		[NonSerialized] internal bool _limbo;
		[NonSerialized] internal bool _dontDestroyOnLoad;
		[NonSerialized] string _tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			for (int i = 0; i < components.Length; i++)
			{
				AddComponent(components[i]);
			}
		}

		internal GameObject(string name, bool limbo)
		{
			this.name = name;
			_limbo = limbo;
			_transform = Transform.CreateFor(this);
			_components.Add(_transform);
			Engine.RegisterGameObject(this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (_destroyed || !_activeSelf)
				{
					return false;
				}
				Transform parent = _transform._parent;
				return parent != null ? parent._gameObject.activeInHierarchy : !_limbo;
			}
		}

		public string tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public int layer { get; set; }

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
			{
				return;
			}
			_activeSelf = value;
			Engine.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return Engine.AddComponent(this, componentType);
		}

		public T GetComponent<T>()
		{
			for (int i = 0; i < _components.Count; i++)
			{
				if (_components[i] is T)
				{
					return (T)(object)_components[i];
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			for (int i = 0; i < _components.Count; i++)
			{
				if (type.IsInstanceOfType(_components[i]))
				{
					return _components[i];
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			CollectComponents(result, false, true);
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return default(T);
			}
			T own = GetComponent<T>();
			if (own != null)
			{
				return own;
			}
			List<Transform> children = _transform._children;
			for (int i = 0; i < children.Count; i++)
			{
				T found = children[i]._gameObject.GetComponentInChildren<T>(includeInactive);
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			CollectComponents(result, true, includeInactive);
			return result.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			GameObject current = this;
			while (current != null)
			{
				if (current.activeInHierarchy)
				{
					T found = current.GetComponent<T>();
					if (found != null)
					{
						return found;
					}
				}
				Transform parent = current._transform._parent;
				current = parent != null ? parent._gameObject : null;
			}
			return default(T);
		}

		void CollectComponents<T>(List<T> result, bool recursive, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			for (int i = 0; i < _components.Count; i++)
			{
				if (_components[i] is T)
				{
					result.Add((T)(object)_components[i]);
				}
			}
			if (recursive)
			{
				List<Transform> children = _transform._children;
				for (int i = 0; i < children.Count; i++)
				{
					children[i]._gameObject.CollectComponents(result, true, includeInactive);
				}
			}
		}

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, null, false, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, value, true, options);
		}

		public bool CompareTag(string tag)
		{
			return _tag == tag;
		}
	}
}
