// Stand-in for Unity's 2D physics (UnityEngine Physics2D): gravity, layer collision matrix, Linecast, and the fixed step (bodies, joints, contacts and their messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics2D
	{
		private const float CONTACT_OFFSET = 0.01f;

		private static Vector2 s_gravity = new Vector2(0f, -9.81f);
		private static readonly int[] s_ignoredLayers = new int[32];

		private enum ContactKind
		{
			TRIGGER,
			COLLISION
		}

		private enum MessageKind
		{
			ENTER,
			STAY,
			EXIT
		}

		private class Contact
		{
			public Collider2D a;
			public Collider2D b;
			public Rigidbody2D bodyA;
			public Rigidbody2D bodyB;
			public ContactKind kind;
			public int step;
			public Collision2D toA;
			public Collision2D toB;
		}

		private struct Message
		{
			public Contact contact;
			public ContactKind kind;
			public MessageKind message;
		}

		private static readonly string[] s_triggerNames = { "OnTriggerEnter2D", "OnTriggerStay2D", "OnTriggerExit2D" };
		private static readonly string[] s_collisionNames = { "OnCollisionEnter2D", "OnCollisionStay2D", "OnCollisionExit2D" };

		private static readonly Dictionary<long, Contact> s_contacts = new Dictionary<long, Contact>();
		private static readonly List<long> s_stale = new List<long>();
		private static readonly List<Message> s_messages = new List<Message>();
		private static Message[] s_dispatching = new Message[64];

		private static Collider2D[] s_entries = new Collider2D[256];
		private static float[] s_keys = new float[256];
		private static int s_entryCount;
		private static readonly List<Rigidbody2D> s_bodies = new List<Rigidbody2D>();
		private static readonly List<Rigidbody2D> s_previousBodies = new List<Rigidbody2D>();
		private static readonly List<Joint2D> s_joints = new List<Joint2D>();
		private static readonly List<Collider2D> s_colliders = new List<Collider2D>();
		private static readonly List<Collider2D> s_linecastColliders = new List<Collider2D>();

		private static int s_step;
		private static int s_bodyVersion = 1;

		/// <summary>
		/// Each call only sets the ignore bits for the pair, and nothing here clears them. Unity's
		/// overload with a false third argument turns collisions between the two layers back on.
		/// </summary>
		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			s_ignoredLayers[layer1] |= 1 << layer2;
			s_ignoredLayers[layer2] |= 1 << layer1;
		}

		#region Linecast

		/// <summary>
		/// Only the nearest box's collider and entry fraction are filled in. Unity's RaycastHit2D
		/// also reports the hit point, normal and distance.
		/// </summary>
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D();
			best.m_fraction = float.MaxValue;
			float dx = end.x - start.x;
			float dy = end.y - start.y;
			Scene.ActiveComponents(s_linecastColliders);
			for (int i = 0; i < s_linecastColliders.Count; i++)
			{
				Collider2D c = s_linecastColliders[i];
				if (!c.m_enabled || ((1 << c.m_gameObject.layer) & layerMask) == 0)
				{
					continue;
				}
				float minX, minY, maxX, maxY;
				c.GetWorldBox(out minX, out minY, out maxX, out maxY);
				float t0 = 0f;
				float t1 = 1f;
				if (!Clip(start.x, dx, minX, maxX, ref t0, ref t1) || !Clip(start.y, dy, minY, maxY, ref t0, ref t1))
				{
					continue;
				}
				if (t0 < best.m_fraction)
				{
					best.m_fraction = t0;
					best.m_collider = c;
				}
			}
			s_linecastColliders.Clear();
			return best;
		}

		private static bool Clip(float origin, float delta, float min, float max, ref float t0, ref float t1)
		{
			if (delta == 0f)
			{
				return origin >= min && origin <= max;
			}
			float a = (min - origin) / delta;
			float b = (max - origin) / delta;
			if (a > b)
			{
				float swap = a;
				a = b;
				b = swap;
			}
			if (a > t0)
			{
				t0 = a;
			}
			if (b < t1)
			{
				t1 = b;
			}
			return t0 <= t1;
		}

		#endregion

		#region Fixed step

		/// <summary>
		/// Each step moves bodies by plain Euler integration, snaps joints, then pushes overlapping
		/// boxes apart. Unlike Unity's Box2D solver, contacts here apply no friction or bounciness
		/// and never turn a body.
		/// </summary>
		internal static void Simulate(float dt)
		{
			s_step++;
			CollectBodies();
			for (int i = 0; i < s_bodies.Count; i++)
			{
				s_bodies[i].Integrate(dt, s_gravity);
			}
			SolveJoints();
			CollectColliders();
			FindContacts();
			FindExits();
			Dispatch();
		}

		private static void CollectBodies()
		{
			Scene.ActiveComponents(s_bodies);
			bool changed = s_bodies.Count != s_previousBodies.Count;
			for (int i = 0; i < s_bodies.Count; i++)
			{
				Rigidbody2D body = s_bodies[i];
				body.m_step = s_step;
				body.m_firstCollider = null;
				if (!changed && !ReferenceEquals(body, s_previousBodies[i]))
				{
					changed = true;
				}
			}
			if (changed)
			{
				s_bodyVersion++;
				s_previousBodies.Clear();
				s_previousBodies.AddRange(s_bodies);
			}
		}

		private static void SolveJoints()
		{
			Scene.ActiveComponents(s_joints);
			for (int i = s_joints.Count - 1; i >= 0; i--)
			{
				if (!s_joints[i].m_enabled)
				{
					s_joints.RemoveAt(i);
				}
			}
			for (int i = 0; i < s_joints.Count; i++)
			{
				Joint2D joint = s_joints[i];
				Rigidbody2D body = joint.m_gameObject.GetComponent<Rigidbody2D>();
				Rigidbody2D other = joint.connectedBody;
				// Both bodies live in the scene this step; the joint's own body dynamic
				if (body != null && body.m_step == s_step && !body.isKinematic && other != null && other.m_step == s_step)
				{
					// Solving only moves the body so its anchor lands on the connected anchor,
					// then copies the other body's velocity. There are no joint limits or motor,
					// both of which Unity's HingeJoint2D offers.
					joint.Solve(body);
				}
			}
		}

		private static void CollectColliders()
		{
			Scene.ActiveComponents(s_colliders);
			int count = s_colliders.Count;
			if (s_entries.Length < count)
			{
				s_entries = new Collider2D[count * 2];
				s_keys = new float[count * 2];
			}
			s_entryCount = 0;
			for (int i = 0; i < count; i++)
			{
				Collider2D c = s_colliders[i];
				if (!c.m_enabled)
				{
					continue;
				}
				Rigidbody2D body = c.m_body;
				if (c.m_bodyVersion != s_bodyVersion || !ReferenceEquals(c.m_bodyParent, c.m_gameObject.m_transform.m_parent))
				{
					body = AttachedBody(c);
					c.m_body = body;
				}
				c.m_dynamic = !ReferenceEquals(body, null) && !body.isKinematic;
				c.m_trigger = c.isTrigger;
				c.m_layer = c.m_gameObject.layer;
				c.GetWorldBox(out c.m_minX, out c.m_minY, out c.m_maxX, out c.m_maxY);
				if (!ReferenceEquals(body, null))
				{
					c.m_nextOfBody = body.m_firstCollider;
					body.m_firstCollider = c;
				}
				s_entries[s_entryCount] = c;
				s_keys[s_entryCount] = c.m_minX;
				s_entryCount++;
			}
			s_colliders.Clear();

			// The bodies' extents, for their rotational inertia
			for (int i = 0; i < s_bodies.Count; i++)
			{
				Rigidbody2D body = s_bodies[i];
				Collider2D c = body.m_firstCollider;
				if (ReferenceEquals(c, null))
				{
					continue;
				}
				float minX = c.m_minX, minY = c.m_minY, maxX = c.m_maxX, maxY = c.m_maxY;
				for (c = c.m_nextOfBody; !ReferenceEquals(c, null); c = c.m_nextOfBody)
				{
					minX = Math.Min(minX, c.m_minX);
					minY = Math.Min(minY, c.m_minY);
					maxX = Math.Max(maxX, c.m_maxX);
					maxY = Math.Max(maxY, c.m_maxY);
				}
				body.m_extentX = (maxX - minX) * 0.5f;
				body.m_extentY = (maxY - minY) * 0.5f;
			}
		}

		private static Rigidbody2D AttachedBody(Collider2D c)
		{
			Transform t = c.m_gameObject.m_transform;
			Rigidbody2D found = null;
			for (Transform x = t; !ReferenceEquals(x, null) && ReferenceEquals(found, null); x = x.m_parent)
			{
				List<Component> components = x.m_gameObject.m_components;
				for (int i = 0; i < components.Count; i++)
				{
					Rigidbody2D body = components[i] as Rigidbody2D;
					if (!ReferenceEquals(body, null) && body.m_step == s_step)
					{
						found = body;
						break;
					}
				}
			}
			c.m_bodyVersion = s_bodyVersion;
			c.m_bodyParent = t.m_parent;
			return found;
		}

		// Sweep along x over the colliders sorted by their left edge
		private static void FindContacts()
		{
			Array.Sort(s_keys, s_entries, 0, s_entryCount);
			for (int i = 0; i < s_entryCount; i++)
			{
				Collider2D a = s_entries[i];
				for (int j = i + 1; j < s_entryCount; j++)
				{
					Collider2D b = s_entries[j];
					if (b.m_minX > a.m_maxX + CONTACT_OFFSET)
					{
						break;
					}
					if (b.m_minY > a.m_maxY + CONTACT_OFFSET || a.m_minY > b.m_maxY + CONTACT_OFFSET)
					{
						continue;
					}
					// Unity 4: contacts need a dynamic body on one side
					if (!a.m_dynamic && !b.m_dynamic)
					{
						continue;
					}
					if (ReferenceEquals(a.m_body, b.m_body))
					{
						continue;
					}
					if ((s_ignoredLayers[a.m_layer] & (1 << b.m_layer)) != 0)
					{
						continue;
					}
					if (Connected(a.m_body, b.m_body))
					{
						continue;
					}
					Touch(a, b);
				}
			}
			for (int i = 0; i < s_entryCount; i++)
			{
				s_entries[i] = null;
			}
		}

		// Bodies joined by a joint do not collide (Unity's default)
		private static bool Connected(Rigidbody2D a, Rigidbody2D b)
		{
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
			{
				return false;
			}
			for (int i = 0; i < s_joints.Count; i++)
			{
				Joint2D joint = s_joints[i];
				Rigidbody2D other = joint.connectedBody;
				if (ReferenceEquals(other, null))
				{
					continue;
				}
				GameObject go = joint.m_gameObject;
				if ((ReferenceEquals(other, b) && ReferenceEquals(go, a.m_gameObject)) || (ReferenceEquals(other, a) && ReferenceEquals(go, b.m_gameObject)))
				{
					return true;
				}
			}
			return false;
		}

		private static void Touch(Collider2D a, Collider2D b)
		{
			float overlapX = Math.Min(a.m_maxX, b.m_maxX) - Math.Max(a.m_minX, b.m_minX);
			float overlapY = Math.Min(a.m_maxY, b.m_maxY) - Math.Max(a.m_minY, b.m_minY);
			bool trigger = a.m_trigger || b.m_trigger;
			if (trigger)
			{
				if (overlapX <= 0f || overlapY <= 0f)
				{
					return;
				}
			}
			else if (overlapX > 0f && overlapY > 0f)
			{
				Separate(a, b, overlapX, overlapY);
			}

			if (a.m_id > b.m_id)
			{
				Collider2D swap = a;
				a = b;
				b = swap;
			}
			long key = ((long)a.m_id << 32) | (uint)b.m_id;
			ContactKind kind = trigger ? ContactKind.TRIGGER : ContactKind.COLLISION;
			Contact contact;
			if (s_contacts.TryGetValue(key, out contact))
			{
				contact.step = s_step;
				if (contact.kind == kind && ReferenceEquals(contact.bodyA, a.m_body) && ReferenceEquals(contact.bodyB, b.m_body))
				{
					Queue(contact, kind, MessageKind.STAY);
					return;
				}
				Queue(contact, contact.kind, MessageKind.EXIT);
			}
			contact = new Contact();
			contact.a = a;
			contact.b = b;
			contact.bodyA = a.m_body;
			contact.bodyB = b.m_body;
			contact.kind = kind;
			contact.step = s_step;
			if (kind == ContactKind.COLLISION)
			{
				contact.toA = new Collision2D();
				contact.toA.m_collider = b;
				contact.toB = new Collision2D();
				contact.toB.m_collider = a;
			}
			s_contacts[key] = contact;
			Queue(contact, kind, MessageKind.ENTER);
		}

		/// <summary>
		/// Overlap is removed by moving positions along the shallower axis. If both sides are
		/// dynamic, each moves half the depth and, if still closing, both take a mass-weighted
		/// speed on that axis: masses 1 and 3 at speeds 4 and 0 both end at 1. Against a static or
		/// kinematic side, only the dynamic body moves, and it stops. Unity instead resolves
		/// contacts with impulses, friction and bounciness.
		/// </summary>
		private static void Separate(Collider2D a, Collider2D b, float overlapX, float overlapY)
		{
			bool alongX = overlapX < overlapY;
			float depth = alongX ? overlapX : overlapY;
			// The direction that moves a away from b
			float sign;
			if (alongX)
			{
				sign = (a.m_minX + a.m_maxX) >= (b.m_minX + b.m_maxX) ? 1f : -1f;
			}
			else
			{
				sign = (a.m_minY + a.m_maxY) >= (b.m_minY + b.m_maxY) ? 1f : -1f;
			}

			if (a.m_dynamic && b.m_dynamic)
			{
				Rigidbody2D bodyA = a.m_body;
				Rigidbody2D bodyB = b.m_body;
				Move(bodyA, alongX, sign * depth * 0.5f);
				Move(bodyB, alongX, -sign * depth * 0.5f);
				Vector2 va = bodyA.velocity;
				Vector2 vb = bodyB.velocity;
				float ua = alongX ? va.x : va.y;
				float ub = alongX ? vb.x : vb.y;
				if ((ua - ub) * sign < 0f)
				{
					float common = (ua * bodyA.mass + ub * bodyB.mass) / (bodyA.mass + bodyB.mass);
					SetAlong(bodyA, alongX, common);
					SetAlong(bodyB, alongX, common);
				}
			}
			else if (a.m_dynamic)
			{
				Move(a.m_body, alongX, sign * depth);
				Stop(a.m_body, alongX, sign);
			}
			else
			{
				Move(b.m_body, alongX, -sign * depth);
				Stop(b.m_body, alongX, -sign);
			}
		}

		// Moves the body's transform and its colliders' boxes of this step
		private static void Move(Rigidbody2D body, bool alongX, float amount)
		{
			Transform t = body.transform;
			Vector3 p = t.position;
			if (alongX)
			{
				p.x += amount;
			}
			else
			{
				p.y += amount;
			}
			t.position = p;

			for (Collider2D c = body.m_firstCollider; !ReferenceEquals(c, null); c = c.m_nextOfBody)
			{
				if (alongX)
				{
					c.m_minX += amount;
					c.m_maxX += amount;
				}
				else
				{
					c.m_minY += amount;
					c.m_maxY += amount;
				}
			}
		}

		private static void Stop(Rigidbody2D body, bool alongX, float direction)
		{
			Vector2 v = body.velocity;
			float u = alongX ? v.x : v.y;
			if (u * direction < 0f)
			{
				SetAlong(body, alongX, 0f);
			}
		}

		private static void SetAlong(Rigidbody2D body, bool alongX, float value)
		{
			Vector2 v = body.velocity;
			if (alongX)
			{
				v.x = value;
			}
			else
			{
				v.y = value;
			}
			body.velocity = v;
		}

		private static void FindExits()
		{
			foreach (KeyValuePair<long, Contact> pair in s_contacts)
			{
				if (pair.Value.step != s_step)
				{
					s_stale.Add(pair.Key);
				}
			}
			for (int i = 0; i < s_stale.Count; i++)
			{
				Contact contact = s_contacts[s_stale[i]];
				s_contacts.Remove(s_stale[i]);
				Queue(contact, contact.kind, MessageKind.EXIT);
			}
			s_stale.Clear();
		}

		private static void Queue(Contact contact, ContactKind kind, MessageKind message)
		{
			Message m = new Message();
			m.contact = contact;
			m.kind = kind;
			m.message = message;
			s_messages.Add(m);
		}

		private static void Dispatch()
		{
			int count = s_messages.Count;
			if (count == 0)
			{
				return;
			}
			if (s_dispatching.Length < count)
			{
				s_dispatching = new Message[count * 2];
			}
			s_messages.CopyTo(s_dispatching);
			s_messages.Clear();
			for (int i = 0; i < count; i++)
			{
				Message m = s_dispatching[i];
				s_dispatching[i] = new Message();
				Contact c = m.contact;
				if (m.kind == ContactKind.TRIGGER)
				{
					string name = s_triggerNames[(int)m.message];
					Send(c.a, c.bodyA, name, c.b);
					Send(c.b, c.bodyB, name, c.a);
				}
				else
				{
					string name = s_collisionNames[(int)m.message];
					Send(c.a, c.bodyA, name, c.toA);
					Send(c.b, c.bodyB, name, c.toB);
				}
			}
		}

		private static void Send(Collider2D collider, Rigidbody2D body, string name, object argument)
		{
			GameObject go = collider.m_gameObject;
			if (collider.m_destroyed || go == null)
			{
				return;
			}
			go.SendMessage(name, argument, SendMessageOptions.DontRequireReceiver);
			if (!ReferenceEquals(body, null) && !body.m_destroyed && !ReferenceEquals(body.m_gameObject, go))
			{
				body.m_gameObject.SendMessage(name, argument, SendMessageOptions.DontRequireReceiver);
			}
		}

		#endregion
	}
}
