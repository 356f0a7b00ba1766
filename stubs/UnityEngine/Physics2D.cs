// Stand-in for the Unity engine's 2D physics, kept plain: a Rigidbody2D that is not kinematic moves
// its transform by its velocity, forces change that velocity by force / mass each second and its
// linear drag slows it as Box2D does (v *= 1 / (1 + dt * drag)); a kinematic body stands, with no
// velocity. A HingeJoint2D places its connectedBody so that the body's connectedAnchor lies on the
// joint, with no swing, limits or motor. No gravity or collision response. Overlapping box colliders
// (one of them with a Rigidbody2D on itself or a parent) send OnTriggerEnter2D/Stay/Exit or
// OnCollisionEnter2D/Stay/Exit.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodySleepMode2D { NeverSleep, StartAwake, StartAsleep }

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;
		public float mass = 1f;
		public float drag;
		public Vector2 centerOfMass;
		/// <summary>
		/// sleepMode and centerOfMass are stored but never read by Simulate here, unlike Unity,
		/// where they decide when a body sleeps and where its mass is centred.
		/// </summary>
		public RigidbodySleepMode2D sleepMode = RigidbodySleepMode2D.StartAwake;
		internal Vector2 m_Force;

		public void AddForce(Vector2 force) { m_Force += force; }

		public void AddRelativeForce(Vector2 relativeForce) { m_Force += (Vector2)(transform.rotation * relativeForce); }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		internal Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_Parent)
					if (t.gameObject.rigidbody2D != null) return t.gameObject.rigidbody2D;
				return null;
			}
		}

		internal virtual bool Bounds(out Vector2 min, out Vector2 max)
		{
			min = max = transform.position;
			return false;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;

		internal override bool Bounds(out Vector2 min, out Vector2 max)
		{
			Vector2 c = transform.TransformPoint(offset);
			Vector3 s = transform.lossyScale;
			Vector2 half = new Vector2(System.Math.Abs(size.x * s.x) / 2, System.Math.Abs(size.y * s.y) / 2);
			min = c - half;
			max = c + half;
			return true;
		}
	}

	public sealed class HingeJoint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public Vector2 connectedAnchor;
	}

	public sealed class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		internal const float Step = 0.02f;
		static readonly HashSet<long> s_IgnoredLayers = new HashSet<long>();
		static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> s_IgnoredPairs = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
		static Dictionary<KeyValuePair<Collider2D, Collider2D>, bool> s_Contacts = new Dictionary<KeyValuePair<Collider2D, Collider2D>, bool>();

		internal static void Reset()
		{
			s_IgnoredLayers.Clear();
			s_IgnoredPairs.Clear();
			s_Contacts.Clear();
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			foreach (long key in new long[] { layer1 * 32L + layer2, layer2 * 32L + layer1 })
				if (ignore) s_IgnoredLayers.Add(key); else s_IgnoredLayers.Remove(key);
		}

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
		{
			foreach (KeyValuePair<Collider2D, Collider2D> key in new[] { Pair(collider1, collider2), Pair(collider2, collider1) })
				if (ignore) s_IgnoredPairs.Add(key); else s_IgnoredPairs.Remove(key);
		}

		static KeyValuePair<Collider2D, Collider2D> Pair(Collider2D a, Collider2D b) { return new KeyValuePair<Collider2D, Collider2D>(a, b); }

		/// <summary>
		/// Only tests whether origin lies inside a live box collider and returns the first such
		/// one, ignoring direction, unlike Unity's Physics2D.Raycast, which casts along direction
		/// and returns the nearest hit.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			foreach (Collider2D c in Live<Collider2D>())
			{
				Vector2 min, max;
				if (c.Bounds(out min, out max) && origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y)
					return new RaycastHit2D { collider = c };
			}
			return new RaycastHit2D();
		}

		static List<T> Live<T>() where T : Behaviour
		{
			List<T> live = new List<T>();
			foreach (T c in Engine.FindAll<T>())
				if (c.enabled && c.gameObject.m_Live) live.Add(c);
			return live;
		}

		internal static void Simulate()
		{
			foreach (Rigidbody2D rb in Engine.FindAll<Rigidbody2D>())
			{
				if (!rb.gameObject.m_Live) continue;
				if (rb.isKinematic) rb.velocity = Vector2.zero;
				else
				{
					rb.velocity = (rb.velocity + rb.m_Force * (Step / rb.mass)) * (1 / (1 + Step * rb.drag));
					rb.transform.position += (Vector3)(rb.velocity * Step);
				}
				rb.m_Force = Vector2.zero;
			}
			foreach (HingeJoint2D joint in Live<HingeJoint2D>())
				if (joint.connectedBody != null)
				{
					Transform body = joint.connectedBody.transform;
					body.position += joint.transform.position - body.TransformPoint(joint.connectedAnchor);
				}
			List<Collider2D> cols = Live<Collider2D>();
			Rigidbody2D[] bodies = cols.ConvertAll(c => c.attachedRigidbody).ToArray();
			Dictionary<KeyValuePair<Collider2D, Collider2D>, bool> now = new Dictionary<KeyValuePair<Collider2D, Collider2D>, bool>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider2D a = cols[i], b = cols[j];
					Rigidbody2D ra = bodies[i], rb = bodies[j];
					if ((ra == null && rb == null) || ra == rb || s_IgnoredPairs.Contains(Pair(a, b))
						|| s_IgnoredLayers.Contains(a.gameObject.layer * 32L + b.gameObject.layer) || !Overlap(a, b)) continue;
					KeyValuePair<Collider2D, Collider2D> key = Pair(a, b);
					now[key] = true;
					Contact(a, b, s_Contacts.Remove(key) ? "Stay" : "Enter");
				}
			foreach (KeyValuePair<Collider2D, Collider2D> gone in s_Contacts.Keys) Contact(gone.Key, gone.Value, "Exit");
			s_Contacts = now;
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			Vector2 amin, amax, bmin, bmax;
			return a.Bounds(out amin, out amax) && b.Bounds(out bmin, out bmax)
				&& amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y;
		}

		static void Contact(Collider2D a, Collider2D b, string phase)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			Notify(a, b, phase, trigger);
			Notify(b, a, phase, trigger);
		}

		static void Notify(Collider2D self, Collider2D other, string phase, bool trigger)
		{
			if (!self.gameObject) return;
			object arg = trigger ? (object)other : new Collision2D { collider = other };
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
			self.gameObject.SendMessage(message, arg);
			Rigidbody2D body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, arg);
		}
	}
}
