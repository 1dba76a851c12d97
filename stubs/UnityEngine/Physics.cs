// Stand-in for the Unity engine (UnityEngine): Physics (ray and sphere queries, ignored pairs, the physics step with contacts and triggers), RaycastHit, Collision and ContactPoint.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		const float Skin = 1e-4f;
		const float Friction = 0.6f;
		const int IgnoreRaycastLayer = 2;

		static readonly HashSet<long> ignored = new HashSet<long>();
		static HashSet<long> touching = new HashSet<long>();
		static Dictionary<long, Collider[]> inside = new Dictionary<long, Collider[]>();

		static Physics()
		{
			Engine.PhysicsStep += Step;
			Engine.Resetting += () =>
			{
				ignored.Clear();
				touching.Clear();
				inside.Clear();
			};
		}

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		internal static void Hook()
		{
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = default(RaycastHit);
			Vector3 d = direction.normalized;
			bool found = false;
			if (d == Vector3.zero)
			{
				return false;
			}
			// Every collider is treated as its axis-aligned min/max box, so the hit point,
			// distance and face normal can differ from Unity, which tests the real shape.
			foreach (Collider c in Colliders(null))
			{
				if (c.gameObject.layer == IgnoreRaycastLayer)
				{
					continue;
				}
				c.Refresh();
				float enter = float.NegativeInfinity;
				float exit = float.PositiveInfinity;
				int axis = 0;
				for (int i = 0; i < 3; i++)
				{
					float o = Get(origin, i);
					float v = Get(d, i);
					if (v == 0f)
					{
						if (o < Get(c.min, i) || o > Get(c.max, i))
						{
							exit = float.NegativeInfinity;
						}
						continue;
					}
					float t1 = (Get(c.min, i) - o) / v;
					float t2 = (Get(c.max, i) - o) / v;
					if (Math.Min(t1, t2) > enter)
					{
						enter = Math.Min(t1, t2);
						axis = i;
					}
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter <= 0f || enter > exit || enter > maxDistance || found && enter >= hitInfo.distance)
				{
					continue;
				}
				found = true;
				hitInfo = new RaycastHit(c, origin + d * enter, Axis(axis, -Math.Sign(Get(d, axis))), enter);
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders(null))
			{
				c.Refresh();
				// Tests the sphere against each collider's box, not its true shape as Unity does.
				if ((Clamp(position, c.min, c.max) - position).sqrMagnitude <= radius * radius)
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (collider1 == null || collider2 == null)
			{
				return;
			}
			if (ignore)
			{
				ignored.Add(Key(collider1, collider2));
			}
			else
			{
				ignored.Remove(Key(collider1, collider2));
			}
		}

		internal static bool Ignored(Collider a, Collider b)
		{
			return ignored.Contains(Key(a, b));
		}

		static long Key(Collider a, Collider b)
		{
			long x = a.Id;
			long y = b.Id;
			return x < y ? x << 32 | y : y << 32 | x;
		}

		internal static List<Collider> Colliders(List<Component> movers)
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.objects)
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					if (c is Collider col && col.enabled)
					{
						list.Add(col);
					}
					else if (movers != null && (c is Rigidbody || c is HingeJoint))
					{
						movers.Add(c);
					}
				}
			}
			return list;
		}

		internal static bool Penetration(Collider a, Collider b, int firstAxis, int lastAxis, out Vector3 push, Vector3 motion = default(Vector3))
		{
			push = Vector3.zero;
			float best = float.PositiveInfinity;
			bool moving = motion.sqrMagnitude > 1e-6f;
			for (int i = 0; i < 3; i++)
			{
				float down = Get(a.max, i) - Get(b.min, i);
				float up = Get(b.max, i) - Get(a.min, i);
				if (down <= Skin || up <= Skin)
				{
					return false;
				}
				float m = Get(motion, i);
				float depth = !moving ? Math.Min(up, down) : m > 1e-3f ? down / m : m < -1e-3f ? up / -m : float.PositiveInfinity;
				if (i >= firstAxis && i <= lastAxis && depth < best)
				{
					best = depth;
					bool outUp = moving ? m < 0f : up < down;
					push = Axis(i, outUp ? up : -down);
				}
			}
			if (float.IsPositiveInfinity(best))
			{
				return Penetration(a, b, firstAxis, lastAxis, out push);
			}
			return true;
		}

		internal static Vector3 Clamp(Vector3 p, Vector3 min, Vector3 max)
		{
			return new Vector3(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y), Math.Clamp(p.z, min.z, max.z));
		}

		static float Get(Vector3 v, int axis)
		{
			return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
		}

		static Vector3 Axis(int axis, float length)
		{
			return new Vector3(axis == 0 ? length : 0f, axis == 1 ? length : 0f, axis == 2 ? length : 0f);
		}

		static void Step()
		{
			float dt = Time.fixedDeltaTime;
			List<Component> movers = new List<Component>();
			List<Collider> all = Colliders(movers);
			List<Action> messages = new List<Action>();
			HashSet<long> contacts = new HashSet<long>();
			foreach (Component m in movers)
			{
				(m as HingeJoint)?.Turn(dt);
			}
			foreach (Collider c in all)
			{
				c.body = c.GetComponentInParent<Rigidbody>();
				c.Refresh();
			}
			foreach (Component m in movers)
			{
				if (!(m is Rigidbody rb))
				{
					continue;
				}
				bool free = rb.Advance(dt);
				List<Collider> own = all.FindAll(c => c.body == rb);
				own.ForEach(c => c.Refresh());
				if (!free)
				{
					continue;
				}
				foreach (Collider c in own)
				{
					foreach (Collider other in all)
					{
						if (!c.isTrigger && !other.isTrigger && other.body != rb && !Ignored(c, other) && Penetration(c, other, 0, 2, out Vector3 push, rb.velocity))
						{
							Contact(rb, own, c, other, push, contacts, messages);
						}
					}
				}
			}
			Dictionary<long, Collider[]> overlaps = new Dictionary<long, Collider[]>();
			for (int i = 0; i < all.Count; i++)
			{
				Collider t = all[i];
				for (int j = 0; t.isTrigger && j < all.Count; j++)
				{
					Collider o = all[j];
					if (j == i || o.isTrigger && j < i || t.body != null && t.body == o.body)
					{
						continue;
					}
					if ((t.body != null || o.body != null || o is CharacterController) && !Ignored(t, o) && Penetration(t, o, 0, 2, out _))
					{
						overlaps[Key(t, o)] = new Collider[] { t, o };
					}
				}
			}
			foreach (KeyValuePair<long, Collider[]> p in overlaps)
			{
				string method = inside.ContainsKey(p.Key) ? "OnTriggerStay" : "OnTriggerEnter";
				messages.Add(() => Both(p.Value, method));
			}
			foreach (KeyValuePair<long, Collider[]> p in inside)
			{
				if (!overlaps.ContainsKey(p.Key))
				{
					messages.Add(() => Both(p.Value, "OnTriggerExit"));
				}
			}
			inside = overlaps;
			touching = contacts;
			foreach (Action message in messages)
			{
				message();
			}
		}

		static void Contact(Rigidbody rb, List<Collider> shifted, Collider own, Collider other, Vector3 push, HashSet<long> contacts, List<Action> messages)
		{
			rb.transform.position += push;
			shifted.ForEach(c => c.Shift(push));
			Vector3 n = push.normalized;
			Vector3 before = rb.velocity;
			float into = Vector3.Dot(before, n);
			if (into < 0f)
			{
				Vector3 slide = before - n * into;
				float s = slide.magnitude;
				// A fixed friction of 0.6 scales the sliding speed and there is no bounce, while
				// Unity takes both from the physic materials.
				rb.velocity = s > 0f ? slide * Math.Max(0f, 1f + Friction * into / s) : slide;
			}
			long key = Key(own, other);
			// Only OnCollisionEnter is sent, once for each new pair, while Unity also sends
			// OnCollisionStay and OnCollisionExit.
			if (!contacts.Add(key) || touching.Contains(key))
			{
				return;
			}
			Vector3 relative = (other.body != null ? other.body.velocity : Vector3.zero) - before;
			Vector3 impulse = (before - rb.velocity) * rb.mass;
			Vector3 point = Clamp((own.min + own.max) * 0.5f, other.min, other.max);
			messages.Add(() =>
			{
				Send(own, "OnCollisionEnter", new Collision(other, relative, impulse, new ContactPoint(point, n)));
				Send(other, "OnCollisionEnter", new Collision(own, -relative, impulse, new ContactPoint(point, -n)));
			});
		}

		static void Both(Collider[] pair, string method)
		{
			Send(pair[0], method, pair[1]);
			Send(pair[1], method, pair[0]);
		}

		static void Send(Collider c, string method, object arg)
		{
			if (c != null)
			{
				c.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public struct RaycastHit
	{
		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			this.collider = collider;
			this.point = point;
			this.normal = normal;
			this.distance = distance;
		}

		public Collider collider { get; }
		public Vector3 point { get; }
		public Vector3 normal { get; }
		public float distance { get; }
	}

	public class Collision
	{
		internal Collision(Collider collider, Vector3 relativeVelocity, Vector3 impulse, ContactPoint contact)
		{
			this.collider = collider;
			this.relativeVelocity = relativeVelocity;
			this.impulse = impulse;
			// There is always one contact point, the centre of this collider's box clamped into
			// the other's, while Unity can report several.
			contacts = new ContactPoint[] { contact };
		}

		public Collider collider { get; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Vector3 relativeVelocity { get; }
		public Vector3 impulse { get; }
		public ContactPoint[] contacts { get; }
	}

	public struct ContactPoint
	{
		internal ContactPoint(Vector3 point, Vector3 normal)
		{
			this.point = point;
			this.normal = normal;
		}

		public Vector3 point { get; }
		public Vector3 normal { get; }
	}
}
