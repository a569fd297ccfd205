// Stand-in for UnityEngine's physics: Ray, RaycastHit, Physics, Collider, BoxCollider, CapsuleCollider, SphereCollider,
// Rigidbody, CharacterController (Unity is a host and is not rebuilt). The colliders' world shapes are a point, a
// segment or a box grown by a radius; overlap is their distance (worked out by alternating closest points, exact
// enough for these convex shapes) against the radii. Each physics step (after FixedUpdate) a trigger pair that a
// body (a Rigidbody or a CharacterController) takes part in gets OnTriggerEnter/Stay/Exit on both objects, as Unity
// sends them; the layer collision matrix and IgnoreCollision are honoured. Raycast, OverlapSphere and SphereCastAll
// find enabled colliders of the mask's layers. No dynamics: bodies are not moved, CharacterController.Move moves
// its transform as if nothing were in the way.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 origin { get; }
		public Vector3 direction { get; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>(), touching = new HashSet<(Collider, Collider)>();
		static readonly bool[,] layersIgnored = new bool[32, 32];

		public static bool Raycast(Ray ray, float distance, int layerMask) { RaycastHit h; return Raycast(ray.origin, ray.direction, out h, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] all = SphereCastAll(origin, 0f, direction, distance, layerMask);
			hitInfo = default(RaycastHit);
			foreach (RaycastHit h in all)
				if (hitInfo.collider == null || h.distance < hitInfo.distance) hitInfo = h;
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			var probe = new Shape { a = position, b = position, r = radius };
			return Live(layerMask).FindAll(c => Overlap(probe, c.World())).ToArray();
		}

		// Every collider that the sphere meets on its way, with the distance and point where it first does.
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance, int layerMask)
		{
			direction = direction.normalized;
			var hits = new List<RaycastHit>();
			foreach (Collider c in Live(layerMask))
			{
				Shape s = c.World();
				if (!Overlap(new Shape { a = origin, b = origin + direction * distance, r = radius }, s)) continue;
				float lo = 0f, hi = distance;
				for (int i = 0; i < 20; i++)
				{
					float mid = (lo + hi) / 2f;
					if (Overlap(new Shape { a = origin, b = origin + direction * mid, r = radius }, s)) hi = mid; else lo = mid;
				}
				Vector3 centre = origin + direction * hi;
				hits.Add(new RaycastHit { collider = c, distance = hi, point = s.Closest(centre) });
			}
			return hits.ToArray();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (ignore) { ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1)); }
			else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
		}

		// The project's layer collision matrix (its physics settings): all layers meet unless set here.
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { layersIgnored[layer1, layer2] = layersIgnored[layer2, layer1] = ignore; }
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return layersIgnored[layer1, layer2]; }

		static List<Collider> Live(int layerMask)
		{
			var list = new List<Collider>();
			foreach (GameObject g in EngineHost.objects)
				if (g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
					foreach (Component c in g.comps)
						if (c is Collider && !c.destroyed && ((Collider)c).enabled) list.Add((Collider)c);
			return list;
		}

		// One physics step: the trigger pairs that begin, go on or end.
		internal static void Step()
		{
			List<Collider> all = Live(~0);
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!(a.isTrigger || b.isTrigger) || !(a.Body || b.Body) || a.gameObject == b.gameObject) continue;
					if (layersIgnored[a.gameObject.layer, b.gameObject.layer] || ignored.Contains((a, b))) continue;
					if (Overlap(a.World(), b.World())) now.Add((a, b));
				}
			foreach ((Collider a, Collider b) p in touching)
				if (!now.Contains(p) && !now.Contains((p.b, p.a)) && Object.Alive(p.a) && Object.Alive(p.b) && p.a.enabled && p.b.enabled)
					Both(p, "OnTriggerExit");
			foreach ((Collider a, Collider b) p in now)
				Both(p, touching.Contains(p) || touching.Contains((p.b, p.a)) ? "OnTriggerStay" : "OnTriggerEnter");
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Both((Collider a, Collider b) p, string message)
		{
			if (Object.Alive(p.a) && p.a.enabled) p.a.gameObject.SendMessage(message, p.b, SendMessageOptions.DontRequireReceiver);
			if (Object.Alive(p.b) && p.b.enabled) p.b.gameObject.SendMessage(message, p.a, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Reset()
		{
			ignored.Clear();
			touching.Clear();
			Array.Clear(layersIgnored);
		}

		// Whether two shapes meet: the distance of their cores against the sum of their radii.
		static bool Overlap(Shape s, Shape t)
		{
			Vector3 q = t.Closest((s.a + s.b) / 2f), p = s.Closest(q);
			for (int i = 0; i < 16; i++) { q = t.Closest(p); p = s.Closest(q); }
			return (p - q).magnitude <= s.r + t.r + 1e-4f;
		}
	}

	// A collider's world shape: the segment a-b (a point when a == b), or the box of half sizes h turned by rot
	// around a, grown by the radius r.
	internal struct Shape
	{
		public Vector3 a, b, h;
		public Quaternion rot;
		public bool box;
		public float r;

		public Vector3 Closest(Vector3 p)
		{
			if (box)
			{
				Vector3 l = Quaternion.Inverse(rot) * (p - a);
				return a + rot * new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
			}
			Vector3 d = b - a;
			float len = d.sqrMagnitude;
			return len < 1e-10f ? a : a + d * Mathf.Clamp01(Vector3.Dot(p - a, d) / len);
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// A body takes part in trigger events: a Rigidbody on this object or above, or a CharacterController.
		internal bool Body
		{
			get
			{
				if (this is CharacterController) return true;
				for (Transform t = transform; t != null; t = t.parentT)
					if (t.gameObject.Find(typeof(Rigidbody)) != null) return true;
				return false;
			}
		}

		internal virtual Shape World() { return new Shape { a = transform.position, b = transform.position }; }

		// The segment along the axis (0 x, 1 y, 2 z) of a capsule of that height and radius, in the world.
		internal Shape Capsule(Vector3 center, float height, float radius, int direction)
		{
			Vector3 s = transform.WorldScale;
			float axisScale = Math.Abs(direction == 0 ? s.x : direction == 2 ? s.z : s.y);
			float r = radius * Math.Max(Math.Abs(direction == 0 ? s.y : s.x), Math.Abs(direction == 2 ? s.y : s.z));
			float half = Math.Max(height * axisScale / 2f - r, 0f);
			Vector3 axis = transform.rotation * (direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up);
			Vector3 c = transform.TransformPoint(center);
			return new Shape { a = c - axis * half, b = c + axis * half, r = r };
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Shape World()
		{
			Vector3 s = transform.WorldScale;
			return new Shape { a = transform.TransformPoint(center), box = true, rot = transform.rotation,
				h = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2f };
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Shape World()
		{
			Vector3 s = transform.WorldScale, c = transform.TransformPoint(center);
			return new Shape { a = c, b = c, r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))) };
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;

		internal override Shape World() { return Capsule(center, height, radius, direction); }
	}

	public class CharacterController : Collider
	{
		// Nothing to stand on: false unless the host says otherwise.
		public bool isGrounded { get; set; }
		public Vector3 center { get; set; }
		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
		public void Move(Vector3 motion) { if (enabled) transform.position = transform.position + motion; }

		internal override Shape World() { return Capsule(center, height, radius, 1); }
	}

	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
	}
}
