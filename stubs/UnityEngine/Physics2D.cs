// Stand-in for Unity's 2D physics queries (Collider2D, CapsuleCollider2D, RaycastHit2D, Physics2D): real point and ray hit tests, no simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CapsuleDirection2D
	{
		Vertical = 0,
		Horizontal = 1
	}

	public abstract class Collider2D : Behaviour
	{
		Vector2 _offset;

		public Vector2 offset
		{
			get { return _offset; }
			set { _offset = value; }
		}

		public bool OverlapPoint(Vector2 point)
		{
			if (!isActiveAndEnabled)
			{
				return false;
			}
			Vector2 p = ToShape(point);
			return ContainsLocal(p, ScaledSize());
		}

		// Ray against the shape; distance along the (normalized) direction, 0 when the origin is inside.
		internal bool Cast(Vector2 origin, Vector2 direction, out float distance)
		{
			distance = 0f;
			Vector2 o = ToShape(origin);
			Vector2 size = ScaledSize();
			// A ray that starts inside always hits at distance 0, whereas Unity does so only while
			// Physics2D.queriesStartInColliders is true, which is its default.
			if (ContainsLocal(o, size))
			{
				return true;
			}
			if (direction.x == 0f && direction.y == 0f)
			{
				return false;
			}
			Vector3 d3 = Quaternion.Inverse(transform.rotation) * new Vector3(direction.x, direction.y, 0f);
			return CastLocal(o, new Vector2(d3.x, d3.y), size, out distance);
		}

		// The point in the shape's frame: rotated as the object, world units, centred on the scaled offset.
		Vector2 ToShape(Vector2 point)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (new Vector3(point.x, point.y, 0f) - transform.position);
			Vector3 scale = transform.lossyScale;
			return new Vector2(local.x - _offset.x * scale.x, local.y - _offset.y * scale.y);
		}

		internal abstract Vector2 LocalSize { get; }

		Vector2 ScaledSize()
		{
			Vector3 scale = transform.lossyScale;
			return new Vector2(Math.Abs(LocalSize.x * scale.x), Math.Abs(LocalSize.y * scale.y));
		}

		internal abstract bool ContainsLocal(Vector2 p, Vector2 size);

		internal abstract bool CastLocal(Vector2 o, Vector2 d, Vector2 size, out float distance);

		internal static bool CastBox(Vector2 o, Vector2 d, float halfX, float halfY, out float distance)
		{
			float tMin = float.NegativeInfinity;
			float tMax = float.PositiveInfinity;
			distance = 0f;
			if (!Slab(o.x, d.x, halfX, ref tMin, ref tMax) || !Slab(o.y, d.y, halfY, ref tMin, ref tMax) || tMax < 0f)
			{
				return false;
			}
			distance = Math.Max(0f, tMin);
			return true;
		}

		static bool Slab(float o, float d, float half, ref float tMin, ref float tMax)
		{
			if (d == 0f)
			{
				return o >= -half && o <= half;
			}
			float t1 = (-half - o) / d;
			float t2 = (half - o) / d;
			tMin = Math.Max(tMin, Math.Min(t1, t2));
			tMax = Math.Min(tMax, Math.Max(t1, t2));
			return tMin <= tMax;
		}

		internal static bool CastCircle(Vector2 o, Vector2 d, Vector2 c, float r, out float distance)
		{
			distance = 0f;
			float ox = o.x - c.x;
			float oy = o.y - c.y;
			float a = d.x * d.x + d.y * d.y;
			float b = 2f * (ox * d.x + oy * d.y);
			float k = ox * ox + oy * oy - r * r;
			float disc = b * b - 4f * a * k;
			if (disc < 0f)
			{
				return false;
			}
			float t = (-b - (float)Math.Sqrt(disc)) / (2f * a);
			if (t < 0f)
			{
				return false;
			}
			distance = t;
			return true;
		}
	}

	public sealed class CapsuleCollider2D : Collider2D
	{
		Vector2 _size = new Vector2(0.5f, 1f);
		CapsuleDirection2D _direction = CapsuleDirection2D.Vertical;

		public Vector2 size
		{
			get { return _size; }
			set { _size = value; }
		}

		public CapsuleDirection2D direction
		{
			get { return _direction; }
			set { _direction = value; }
		}

		internal override Vector2 LocalSize
		{
			get { return _size; }
		}

		// Vertical: a box of the width between two half-circles; the radius is half the width (a circle when wider than tall).
		void Shape(Vector2 size, out float radius, out float halfSegment)
		{
			float across = _direction == CapsuleDirection2D.Vertical ? size.x : size.y;
			float along = _direction == CapsuleDirection2D.Vertical ? size.y : size.x;
			radius = across * 0.5f;
			halfSegment = Math.Max(0f, along * 0.5f - radius);
		}

		internal override bool ContainsLocal(Vector2 p, Vector2 size)
		{
			float radius;
			float halfSegment;
			Shape(size, out radius, out halfSegment);
			float across = _direction == CapsuleDirection2D.Vertical ? p.x : p.y;
			float along = Math.Abs(_direction == CapsuleDirection2D.Vertical ? p.y : p.x);
			float beyond = Math.Max(0f, along - halfSegment);
			return across * across + beyond * beyond <= radius * radius;
		}

		internal override bool CastLocal(Vector2 o, Vector2 d, Vector2 size, out float distance)
		{
			float radius;
			float halfSegment;
			Shape(size, out radius, out halfSegment);
			bool vertical = _direction == CapsuleDirection2D.Vertical;
			float best = float.PositiveInfinity;
			float t;
			if (CastBox(o, d, vertical ? radius : halfSegment, vertical ? halfSegment : radius, out t))
			{
				best = t;
			}
			for (int end = -1; end <= 1; end += 2)
			{
				Vector2 centre = vertical ? new Vector2(0f, end * halfSegment) : new Vector2(end * halfSegment, 0f);
				if (CastCircle(o, d, centre, radius, out t) && t < best)
				{
					best = t;
				}
			}
			distance = float.IsPositiveInfinity(best) ? 0f : best;
			return !float.IsPositiveInfinity(best);
		}
	}

	public struct RaycastHit2D
	{
		Collider2D _collider;
		Vector2 _point;
		float _distance;

		internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
		{
			_collider = collider;
			_point = point;
			_distance = distance;
		}

		public Collider2D collider
		{
			get { return _collider; }
		}

		public Transform transform
		{
			get { return _collider != null ? _collider.transform : null; }
		}

		public Vector2 point
		{
			get { return _point; }
		}

		public float distance
		{
			get { return _distance; }
		}

		public static implicit operator bool(RaycastHit2D hit)
		{
			return hit._collider != null;
		}
	}

	public class Physics2D
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		// Colliders of active objects, enabled, on a layer in the mask, in hierarchy order.
		static List<Collider2D> Candidates(int layerMask)
		{
			Collider2D[] all = Object.FindObjectsOfType<Collider2D>();
			List<Collider2D> result = new List<Collider2D>();
			for (int i = 0; i < all.Length; i++)
			{
				if (all[i].isActiveAndEnabled && (layerMask & (1 << all[i].gameObject.layer)) != 0)
				{
					result.Add(all[i]);
				}
			}
			return result;
		}

		public static Collider2D OverlapPoint(Vector2 point)
		{
			return OverlapPoint(point, DefaultRaycastLayers);
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			List<Collider2D> candidates = Candidates(layerMask);
			for (int i = 0; i < candidates.Count; i++)
			{
				if (candidates[i].OverlapPoint(point))
				{
					return candidates[i];
				}
			}
			return null;
		}

		public static Collider2D[] OverlapPointAll(Vector2 point)
		{
			return OverlapPointAll(point, DefaultRaycastLayers);
		}

		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask)
		{
			List<Collider2D> candidates = Candidates(layerMask);
			List<Collider2D> result = new List<Collider2D>();
			for (int i = 0; i < candidates.Count; i++)
			{
				if (candidates[i].OverlapPoint(point))
				{
					result.Add(candidates[i]);
				}
			}
			return result.ToArray();
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			return Raycast(origin, direction, distance, DefaultRaycastLayers);
		}

		// The nearest collider the ray from origin meets within distance; a zero direction tests the origin point.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
			Vector2 d = length > 0f ? new Vector2(direction.x / length, direction.y / length) : new Vector2(0f, 0f);
			List<Collider2D> candidates = Candidates(layerMask);
			RaycastHit2D best = new RaycastHit2D();
			for (int i = 0; i < candidates.Count; i++)
			{
				float t;
				if (candidates[i].Cast(origin, d, out t) && t <= distance && (!best || t < best.distance))
				{
					best = new RaycastHit2D(candidates[i], new Vector2(origin.x + d.x * t, origin.y + d.y * t), t);
				}
			}
			return best;
		}
	}
}
