// Stand-in for Unity: colliders (box, sphere, capsule), CharacterController, RaycastHit, and Physics (raycasts, overlap tests,
// trigger messages, a capsule's slide along solid colliders).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The collider's shape in world space; false when it has none.
		internal virtual bool GetShape(out Shape shape) { shape = default; return false; }

		// Largest absolute component of the object's lossy scale (how Unity scales spheres).
		internal static float MaxAbs(Vector3 v) => Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z)));
	}

	public class BoxCollider : Collider
	{
		Vector3 _center = Vector3.zero, _size = Vector3.one;
		public Vector3 center { get { return _center; } set { _center = value; Engine.Moves++; } }
		public Vector3 size { get { return _size; } set { _size = value; Engine.Moves++; } }

		internal override bool GetShape(out Shape s)
		{
			Transform t = transform;
			Quaternion q = t.rotation;
			Vector3 ls = t.lossyScale;
			s = Shape.Box(t.TransformPoint(center), q * Vector3.right, q * Vector3.up, q * Vector3.forward,
				new Vector3(Math.Abs(size.x * ls.x), Math.Abs(size.y * ls.y), Math.Abs(size.z * ls.z)) * 0.5f);
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		Vector3 _center = Vector3.zero;
		float _radius = 0.5f;
		public Vector3 center { get { return _center; } set { _center = value; Engine.Moves++; } }
		public float radius { get { return _radius; } set { _radius = value; Engine.Moves++; } }

		internal override bool GetShape(out Shape s)
		{
			Vector3 c = transform.TransformPoint(center);
			s = Shape.Capsule(c, c, Math.Abs(radius) * MaxAbs(transform.lossyScale));
			return true;
		}
	}

	public class CapsuleCollider : Collider
	{
		Vector3 _center = Vector3.zero;
		float _radius = 0.5f, _height = 2f;
		int _direction = 1;
		public Vector3 center { get { return _center; } set { _center = value; Engine.Moves++; } }
		public float radius { get { return _radius; } set { _radius = value; Engine.Moves++; } }
		public float height { get { return _height; } set { _height = value; Engine.Moves++; } }
		public int direction { get { return _direction; } set { _direction = value; Engine.Moves++; } } // 0 = x, 1 = y, 2 = z (local axis)

		internal override bool GetShape(out Shape s) { s = CapsuleShape(transform, center, radius, height, direction); return true; }

		internal static Shape CapsuleShape(Transform t, Vector3 center, float radius, float height, int direction)
		{
			Vector3 ls = t.lossyScale;
			int d = Math.Clamp(direction, 0, 2);
			Vector3 axis = new Vector3(d == 0 ? 1 : 0, d == 1 ? 1 : 0, d == 2 ? 1 : 0);
			float along = Math.Abs(ls[d]);
			float across = Math.Max(Math.Abs(ls[(d + 1) % 3]), Math.Abs(ls[(d + 2) % 3]));
			float r = Math.Abs(radius) * across;
			float half = Math.Max(0f, Math.Abs(height) * along * 0.5f - r);
			Vector3 c = t.TransformPoint(center), w = t.rotation * axis;
			return Shape.Capsule(c - w * half, c + w * half, r);
		}
	}

	// An upright capsule that Move carries, stopped by solid colliders and sliding along them.
	public class CharacterController : Collider
	{
		float _radius = 0.5f, _height = 2f;
		public float radius { get { return _radius; } set { _radius = value; Engine.Moves++; } }
		public float height { get { return _height; } set { _height = value; Engine.Moves++; } }

		internal override bool GetShape(out Shape s) { s = CapsuleCollider.CapsuleShape(transform, Vector3.zero, radius, height, 1); return true; }

		// Moves by a world-space motion as far as the solid colliders on the way let it.
		public void Move(Vector3 motion)
		{
			GetShape(out Shape body);
			transform.position += Physics.Slide(this, body, motion);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	// A collider's world-space shape: an oriented box, or a segment swept by a radius (sphere when the ends meet).
	internal struct Shape
	{
		public bool box;
		public Vector3 c, ax, ay, az, h; // box: center, unit axes, half extents
		public Vector3 a, b; public float r; // capsule: segment ends and radius
		public Vector3 min, max; // world-space bounds

		public static Shape Box(Vector3 c, Vector3 ax, Vector3 ay, Vector3 az, Vector3 h)
		{
			Vector3 e = Abs(ax) * h.x + Abs(ay) * h.y + Abs(az) * h.z;
			return new Shape { box = true, c = c, ax = ax, ay = ay, az = az, h = h, min = c - e, max = c + e };
		}

		public static Shape Capsule(Vector3 a, Vector3 b, float r)
		{
			Vector3 e = new Vector3(r, r, r);
			return new Shape { a = a, b = b, r = r, c = (a + b) * 0.5f, min = Vector3.Min(a, b) - e, max = Vector3.Max(a, b) + e };
		}

		static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

		public bool BoundsTouch(Shape o) =>
			min.x <= o.max.x && o.min.x <= max.x && min.y <= o.max.y && o.min.y <= max.y && min.z <= o.max.z && o.min.z <= max.z;

		// Box-local coordinates of a world point.
		Vector3 Local(Vector3 p) { Vector3 d = p - c; return new Vector3(Vector3.Dot(d, ax), Vector3.Dot(d, ay), Vector3.Dot(d, az)); }

		// The point of the shape nearest a point (the point itself inside).
		public Vector3 Closest(Vector3 p)
		{
			if (!box)
			{
				Vector3 s = ClosestOnSegment(a, b, p), d = p - s;
				return d.sqrMagnitude <= r * r ? p : s + d.normalized * r;
			}
			Vector3 l = Local(p);
			return c + ax * Math.Clamp(l.x, -h.x, h.x) + ay * Math.Clamp(l.y, -h.y, h.y) + az * Math.Clamp(l.z, -h.z, h.z);
		}

		// Distance from a point to the shape (0 inside).
		public float Distance(Vector3 p) => Vector3.Distance(p, Closest(p));

		public bool Contains(Vector3 p)
		{
			if (!box) return (p - ClosestOnSegment(a, b, p)).sqrMagnitude < r * r;
			Vector3 l = Local(p);
			return Math.Abs(l.x) < h.x && Math.Abs(l.y) < h.y && Math.Abs(l.z) < h.z;
		}

		public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len2 = ab.sqrMagnitude;
			if (len2 < 1e-12f) return a;
			return a + ab * Math.Clamp(Vector3.Dot(p - a, ab) / len2, 0f, 1f);
		}

		// The point of the segment sa-sb nearest the shape: the distance is convex along the
		// segment, so a ternary search finds its minimum.
		public Vector3 NearestOnSegment(Vector3 sa, Vector3 sb)
		{
			if ((sb - sa).sqrMagnitude < 1e-12f) return sa;
			float lo = 0f, hi = 1f;
			for (int i = 0; i < 50 && hi - lo > 1e-6f; i++)
			{
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				if (Distance(sa + (sb - sa) * m1) <= Distance(sa + (sb - sa) * m2)) hi = m2; else lo = m1;
			}
			Vector3 mid = sa + (sb - sa) * ((lo + hi) * 0.5f);
			float dm = Distance(mid), da = Distance(sa), db = Distance(sb);
			return dm <= da && dm <= db ? mid : (da <= db ? sa : sb);
		}

		public float SegmentDistance(Vector3 sa, Vector3 sb) => Distance(NearestOnSegment(sa, sb));

		// How far a capsule must move to leave the shape: away from the shape's point nearest its axis (nothing
		// when they do not overlap, or when its axis is already inside).
		public Vector3 PushOut(Shape capsule)
		{
			Vector3 p = NearestOnSegment(capsule.a, capsule.b), d = p - Closest(p);
			float dist = d.magnitude;
			return dist < 1e-6f ? Vector3.zero : d / dist * Math.Max(0f, capsule.r - dist);
		}

		public bool Overlaps(Shape o)
		{
			if (!BoundsTouch(o)) return false;
			if (!o.box) return (box ? SegmentDistance(o.a, o.b) : Capsule(a, b, 0f).SegmentDistance(o.a, o.b) - r) <= o.r;
			if (!box) return o.Overlaps(this);
			return BoxesOverlap(this, o);
		}

		// Separating axis test of two oriented boxes.
		static bool BoxesOverlap(Shape p, Shape q)
		{
			Vector3[] pa = { p.ax, p.ay, p.az }, qa = { q.ax, q.ay, q.az };
			Vector3 d = q.c - p.c;
			var axes = new List<Vector3>(15);
			axes.AddRange(pa); axes.AddRange(qa);
			foreach (Vector3 u in pa) foreach (Vector3 v in qa)
				{
					Vector3 x = Vector3.Cross(u, v);
					if (x.sqrMagnitude > 1e-8f) axes.Add(x.normalized);
				}
			foreach (Vector3 l in axes)
			{
				float rp = p.h.x * Math.Abs(Vector3.Dot(p.ax, l)) + p.h.y * Math.Abs(Vector3.Dot(p.ay, l)) + p.h.z * Math.Abs(Vector3.Dot(p.az, l));
				float rq = q.h.x * Math.Abs(Vector3.Dot(q.ax, l)) + q.h.y * Math.Abs(Vector3.Dot(q.ay, l)) + q.h.z * Math.Abs(Vector3.Dot(q.az, l));
				if (Math.Abs(Vector3.Dot(d, l)) > rp + rq + 1e-6f) return false;
			}
			return true;
		}

		// Whether a ray comes near the world-space bounds within its length (slabs along x, y and z, widened a little).
		bool BoundsMeet(Vector3 o, Vector3 v, float length)
		{
			float tmin = 0f, tmax = length + Margin;
			return Slab(o.x, v.x, min.x, max.x, ref tmin, ref tmax) && Slab(o.y, v.y, min.y, max.y, ref tmin, ref tmax) && Slab(o.z, v.z, min.z, max.z, ref tmin, ref tmax);
		}
		const float Margin = 1e-3f;
		static bool Slab(float o, float v, float lo, float hi, ref float tmin, ref float tmax)
		{
			lo -= Margin;
			hi += Margin;
			if (Math.Abs(v) < 1e-9f) return o >= lo && o <= hi;
			float t1 = (lo - o) / v, t2 = (hi - o) / v;
			tmin = Math.Max(tmin, Math.Min(t1, t2));
			tmax = Math.Min(tmax, Math.Max(t1, t2));
			return tmin <= tmax;
		}

		// Where a ray (unit direction) starting outside the shape first meets it, within the given length.
		public bool Raycast(Vector3 o, Vector3 v, float length, out float dist, out Vector3 normal)
		{
			dist = float.PositiveInfinity; normal = Vector3.zero;
			if (!BoundsMeet(o, v, length) || Contains(o)) return false;
			if (box)
			{
				Vector3 lo = Local(o), lv = new Vector3(Vector3.Dot(v, ax), Vector3.Dot(v, ay), Vector3.Dot(v, az));
				Vector3[] axis = { ax, ay, az };
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					if (Math.Abs(lv[i]) < 1e-9f) { if (Math.Abs(lo[i]) > h[i]) return false; continue; }
					float t1 = (-h[i] - lo[i]) / lv[i], t2 = (h[i] - lo[i]) / lv[i];
					if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; }
					if (t1 > tmin) { tmin = t1; normal = axis[i] * (lv[i] > 0 ? -1f : 1f); }
					tmax = Math.Min(tmax, t2);
				}
				if (tmin > tmax || tmin < 0f) return false;
				dist = tmin;
				return true;
			}
			// Capsule: the two end spheres and the side of the cylinder between them.
			Vector3 best = Vector3.zero;
			foreach (Vector3 e in new[] { a, b })
			{
				Vector3 w = o - e;
				float bb = Vector3.Dot(w, v), cc = w.sqrMagnitude - r * r, disc = bb * bb - cc;
				if (disc < 0f) continue;
				float t = -bb - (float)Math.Sqrt(disc);
				if (t >= 0f && t < dist) { dist = t; best = e; }
			}
			Vector3 ab = b - a;
			float len = ab.magnitude;
			if (len > 1e-6f)
			{
				Vector3 u = ab / len, w = o - a;
				Vector3 vp = v - u * Vector3.Dot(v, u), wp = w - u * Vector3.Dot(w, u);
				float A = vp.sqrMagnitude, B = 2f * Vector3.Dot(wp, vp), C = wp.sqrMagnitude - r * r, disc = B * B - 4f * A * C;
				if (A > 1e-12f && disc >= 0f)
				{
					float t = (-B - (float)Math.Sqrt(disc)) / (2f * A);
					float s = Vector3.Dot(w + v * t, u);
					if (t >= 0f && s >= 0f && s <= len && t < dist) { dist = t; best = a + u * s; }
				}
			}
			if (float.IsPositiveInfinity(dist)) return false;
			normal = (o + v * dist - best).normalized;
			return true;
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		// The live colliders and their shapes, gathered again only when an object, a pose or a collider's shape has changed.
		static Collider[] colliders;
		static Shape[] shapes;
		static int shapesChanges = -1, shapesMoves = -1;

		static void Gather()
		{
			if (colliders != null && shapesChanges == Engine.Changes && shapesMoves == Engine.Moves) return;
			var cs = new List<Collider>();
			var ss = new List<Shape>();
			foreach (Collider c in Engine.Live<Collider>())
				if (c.GetShape(out Shape s)) { cs.Add(c); ss.Add(s); }
			colliders = cs.ToArray();
			shapes = ss.ToArray();
			shapesChanges = Engine.Changes;
			shapesMoves = Engine.Moves;
		}

		static bool Counts(Collider c, int layerMask) => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0;

		// Colliders that count: enabled, on live objects active in hierarchy, with their shapes.
		static IEnumerable<KeyValuePair<Collider, Shape>> Active(int layerMask)
		{
			Gather();
			for (int i = 0; i < colliders.Length; i++)
				if (Counts(colliders[i], layerMask)) yield return new KeyValuePair<Collider, Shape>(colliders[i], shapes[i]);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			if (direction.sqrMagnitude < 1e-12f) return false;
			Vector3 v = direction.normalized;
			bool found = false;
			Gather();
			for (int i = 0; i < colliders.Length; i++)
			{
				if (!Counts(colliders[i], layerMask) || !shapes[i].Raycast(origin, v, maxDistance, out float d, out Vector3 n) || d > maxDistance || (found && d >= hitInfo.distance)) continue;
				hitInfo = new RaycastHit { point = origin + v * d, normal = n, distance = d, collider = colliders[i] };
				found = true;
			}
			return found;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			Shape sphere = Shape.Capsule(position, position, radius);
			var found = new List<Collider>();
			foreach (var pair in Active(layerMask))
				if (pair.Value.Overlaps(sphere)) found.Add(pair.Key);
			return found.ToArray();
		}

		// How much of a motion a capsule body makes: in steps of at most half its radius, each followed by pushes out
		// of the solid colliders it then overlaps, so it stops at them and slides along them. The floor holds the
		// body up, so the pushes go across it, never up or down.
		internal static Vector3 Slide(Collider self, Shape body, Vector3 motion)
		{
			Vector3 done = Vector3.zero;
			int steps = (int)Math.Ceiling(motion.magnitude / (body.r * 0.5f));
			for (int i = 0; i < steps; i++)
			{
				done += motion / steps;
				for (int k = 0; k < 4; k++)
				{
					Shape at = Shape.Capsule(body.a + done, body.b + done, body.r);
					Vector3 push = Vector3.zero;
					foreach (var pair in Active(AllLayers))
						if (!pair.Key.isTrigger && !SameBody(self, pair.Key) && pair.Value.BoundsTouch(at)) push += Vector3.Scale(pair.Value.PushOut(at), new Vector3(1f, 0f, 1f));
					if (push == Vector3.zero) break;
					done += push;
				}
			}
			return done;
		}

		// Trigger pairs touching at the last UpdateTriggers, in the order they were found.
		static List<Pair> touching = new List<Pair>();

		readonly struct Pair : IEquatable<Pair>
		{
			public readonly Collider a, b;
			public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
			public bool Equals(Pair o) => (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
			public override bool Equals(object o) => o is Pair p && Equals(p);
			public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
		}

		// Colliders of one object, or of an object and one of its descendants, never pair.
		static bool SameBody(Collider x, Collider y)
		{
			Transform tx = x.transform, ty = y.transform;
			return ty.IsChildOf(tx) || tx.IsChildOf(ty);
		}

		// Called by the engine once a frame: sends OnTriggerExit for pairs that stopped touching (to
		// the sides still live), then OnTriggerEnter for pairs that started.
		internal static void UpdateTriggers()
		{
			var all = Active(AllLayers).ToList();
			var order = new int[all.Count];
			for (int i = 0; i < order.Length; i++) order[i] = i;
			Array.Sort(order, (i, j) => all[i].Value.min.x.CompareTo(all[j].Value.min.x));

			var found = new List<(int, int)>();
			for (int oi = 0; oi < order.Length; oi++)
			{
				int i = order[oi];
				Shape si = all[i].Value;
				for (int oj = oi + 1; oj < order.Length && all[order[oj]].Value.min.x <= si.max.x; oj++)
				{
					int j = order[oj];
					Collider ci = all[i].Key, cj = all[j].Key;
					if ((ci.isTrigger || cj.isTrigger) && !SameBody(ci, cj) && si.Overlaps(all[j].Value))
						found.Add((Math.Min(i, j), Math.Max(i, j)));
				}
			}
			found.Sort();

			var now = new List<Pair>(found.Count);
			foreach (var (i, j) in found) now.Add(new Pair(all[i].Key, all[j].Key));
			var nowSet = new HashSet<Pair>(now);
			var prevSet = new HashSet<Pair>(touching);
			var live = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
			foreach (var pair in all) live.Add(pair.Key);
			List<Pair> before = touching;
			touching = now;

			foreach (Pair p in before)
			{
				if (nowSet.Contains(p)) continue;
				bool la = live.Contains(p.a) && !p.a.destroyed, lb = live.Contains(p.b) && !p.b.destroyed;
				if (la) Engine.Send(p.a.gameObject, "OnTriggerExit", p.b);
				if (lb) Engine.Send(p.b.gameObject, "OnTriggerExit", p.a);
			}
			foreach (Pair p in now)
			{
				if (prevSet.Contains(p)) continue;
				Engine.Send(p.a.gameObject, "OnTriggerEnter", p.b);
				Engine.Send(p.b.gameObject, "OnTriggerEnter", p.a);
			}
		}
	}
}
