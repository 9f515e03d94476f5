// Stand-in for Unity's Transform and RectTransform: the hierarchy and positions (UnityEngine)
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal List<Transform> _children = new List<Transform>();
		[NonSerialized] internal Vector3 _localPosition = Vector3.zero;
		[NonSerialized] internal Quaternion _localRotation = Quaternion.identity;
		[NonSerialized] internal Vector3 _localScale = Vector3.one;

		protected Transform()
		{
		}

		internal static Transform CreateFor(GameObject go)
		{
			Transform t = new Transform();
			t._gameObject = go;
			return t;
		}

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t._parent != null)
				{
					t = t._parent;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return _children.Count; }
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= _children.Count)
			{
				throw new UnityException("Transform child out of bounds");
			}
			return _children[index];
		}

		public Transform Find(string n)
		{
			Transform current = this;
			string[] parts = n.Split('/');
			for (int p = 0; p < parts.Length && current != null; p++)
			{
				Transform next = null;
				for (int i = 0; i < current._children.Count; i++)
				{
					if (current._children[i].name == parts[p])
					{
						next = current._children[i];
						break;
					}
				}
				current = next;
			}
			return current;
		}

		public IEnumerator GetEnumerator()
		{
			// Walks a copy, so reparenting during a foreach doesn't disturb it, unlike Unity,
			// whose enumerator reads the live children by index.
			return new List<Transform>(_children).GetEnumerator();
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent)
			{
				return;
			}
			for (Transform t = p; t != null; t = t._parent)
			{
				if (t == this)
				{
					Debug.LogError("Can't make " + name + " a child of itself");
					return;
				}
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			Engine.Reparent(this, p);
			if (worldPositionStays)
			{
				rotation = worldRot;
				position = worldPos;
				Vector3 ps = _parent != null ? _parent.lossyScale : Vector3.one;
				_localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
			}
			Engine.SyncTree(_gameObject);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public int GetSiblingIndex()
		{
			List<Transform> list = Engine.SiblingList(this);
			return list.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			List<Transform> list = Engine.SiblingList(this);
			list.Remove(this);
			if (index < 0)
			{
				index = 0;
			}
			if (index > list.Count)
			{
				index = list.Count;
			}
			list.Insert(index, this);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			// Built from world position, rotation and lossy scale rather than a composed matrix,
			// so with a non-uniformly scaled parent and a rotated child the result can differ from
			// Unity's, which keeps the resulting skew.
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = position + (relativeTo == Space.Self ? rotation * translation : translation);
		}

		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers, Space.Self);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion r = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
			{
				_localRotation = _localRotation * r;
			}
			else
			{
				rotation = r * rotation;
			}
		}
	}

	public class RectTransform : Transform
	{
		[NonSerialized] internal Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
		[NonSerialized] internal Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
		[NonSerialized] internal Vector2 _sizeDelta = new Vector2(100f, 100f);
		[NonSerialized] internal Vector2 _pivot = new Vector2(0.5f, 0.5f);

		public RectTransform()
		{
		}

		public Vector2 anchorMin
		{
			get { return _anchorMin; }
			set { _anchorMin = value; }
		}

		public Vector2 anchorMax
		{
			get { return _anchorMax; }
			set { _anchorMax = value; }
		}

		public Vector2 sizeDelta
		{
			get { return _sizeDelta; }
			set { _sizeDelta = value; }
		}

		public Vector2 pivot
		{
			get { return _pivot; }
			set { _pivot = value; }
		}

		public Vector2 anchoredPosition
		{
			get { return new Vector2(_localPosition.x, _localPosition.y) - AnchorReference(); }
			set
			{
				Vector2 p = value + AnchorReference();
				_localPosition = new Vector3(p.x, p.y, _localPosition.z);
			}
		}

		// the local point the anchors reference, from the parent's rect
		Vector2 AnchorReference()
		{
			RectTransform p = _parent as RectTransform;
			if (p == null)
			{
				return Vector2.zero;
			}
			Rect pr = p.rect;
			Vector2 anchor = new Vector2((_anchorMin.x + _anchorMax.x) * 0.5f, (_anchorMin.y + _anchorMax.y) * 0.5f);
			Vector2 reference = new Vector2(pr.x + pr.width * anchor.x, pr.y + pr.height * anchor.y);
			Vector2 stretch = new Vector2((_anchorMax.x - _anchorMin.x) * pr.width, (_anchorMax.y - _anchorMin.y) * pr.height);
			return reference + new Vector2(stretch.x * (_pivot.x - 0.5f), stretch.y * (_pivot.y - 0.5f));
		}

		public Rect rect
		{
			get
			{
				Vector2 size = _sizeDelta;
				RectTransform p = _parent as RectTransform;
				if (p != null)
				{
					Rect pr = p.rect;
					size = new Vector2(size.x + (_anchorMax.x - _anchorMin.x) * pr.width, size.y + (_anchorMax.y - _anchorMin.y) * pr.height);
				}
				return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
			}
		}
	}
}
