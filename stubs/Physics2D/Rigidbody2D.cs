// Stand-in for Unity's 2D physics (UnityEngine Physics2D): Rigidbody2D, a body that Physics2D.Simulate moves each fixed step (gravity, forces, torque).
using System;

namespace UnityEngine
{
	public sealed class Rigidbody2D : Component
	{
		private Vector2 m_velocity;
		private float m_angularVelocity;
		private float m_gravityScale = 1f;
		private float m_mass = 1f;
		private bool m_isKinematic;

		// Accumulated until the next fixed step (force mode: velocity += F / m * dt)
		internal Vector2 m_force;
		internal float m_torque;

		internal int m_step;
		internal Collider2D m_firstCollider;

		internal float m_extentX = 0.5f;
		internal float m_extentY = 0.5f;

		public Vector2 velocity
		{
			get { return m_velocity; }
			set { m_velocity = value; }
		}

		// Degrees per second, as in Unity
		public float angularVelocity
		{
			set { m_angularVelocity = value; }
		}

		public float gravityScale
		{
			get { return m_gravityScale; }
			set { m_gravityScale = value; }
		}

		/// <summary>
		/// With no setter, mass stays 1 for every body here, whereas Unity's Rigidbody2D mass can
		/// be set.
		/// </summary>
		public float mass
		{
			get { return m_mass; }
		}

		public bool isKinematic
		{
			get { return m_isKinematic; }
			set
			{
				m_isKinematic = value;
				if (value)
				{
					m_force = Vector2.zero;
					m_torque = 0f;
				}
			}
		}

		public void AddForce(Vector2 force)
		{
			m_force = m_force + force;
		}

		public void AddTorque(float torque)
		{
			m_torque += torque;
		}

		public void AddForceAtPosition(Vector2 force, Vector2 position)
		{
			m_force = m_force + force;
			Vector3 center = transform.position;
			float dx = position.x - center.x;
			float dy = position.y - center.y;
			m_torque += dx * force.y - dy * force.x;
		}

		// Moment of inertia of a box of the body's extents
		internal float Inertia
		{
			get
			{
				float w = m_extentX * 2f;
				float h = m_extentY * 2f;
				float inertia = m_mass * (w * w + h * h) / 12f;
				return inertia > 0.0001f ? inertia : 0.0001f;
			}
		}

		/// <summary>
		/// Neither linear nor angular drag is applied, so a spin never decays here. Unity's
		/// Rigidbody2D applies an angular drag of 0.05 by default.
		/// </summary>
		internal void Integrate(float dt, Vector2 gravity)
		{
			Vector2 force = m_force;
			float torque = m_torque;
			m_force = Vector2.zero;
			m_torque = 0f;
			if (m_isKinematic)
			{
				return;
			}

			m_velocity.x += (gravity.x * m_gravityScale + force.x / m_mass) * dt;
			m_velocity.y += (gravity.y * m_gravityScale + force.y / m_mass) * dt;
			if (torque != 0f)
			{
				m_angularVelocity += torque / Inertia * dt * Mathf.Rad2Deg;
			}

			Transform t = transform;
			if (m_velocity.x != 0f || m_velocity.y != 0f)
			{
				Vector3 p = t.position;
				p.x += m_velocity.x * dt;
				p.y += m_velocity.y * dt;
				t.position = p;
			}
			if (m_angularVelocity != 0f)
			{
				float half = m_angularVelocity * dt * Mathf.Deg2Rad * 0.5f;
				float s = (float)Math.Sin(half);
				float c = (float)Math.Cos(half);
				Quaternion q = t.rotation;
				t.rotation = new Quaternion(c * q.x - s * q.y, c * q.y + s * q.x, c * q.z + s * q.w, c * q.w - s * q.z);
			}
		}

		internal override void CopyFrom(Component component, Func<Object, Object> map)
		{
			base.CopyFrom(component, map);
			Rigidbody2D source = (Rigidbody2D)component;
			m_velocity = source.m_velocity;
			m_angularVelocity = source.m_angularVelocity;
			m_gravityScale = source.m_gravityScale;
			m_mass = source.m_mass;
			m_isKinematic = source.m_isKinematic;
			m_extentX = source.m_extentX;
			m_extentY = source.m_extentY;
		}
	}
}
