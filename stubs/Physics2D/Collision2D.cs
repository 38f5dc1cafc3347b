// Stand-in for Unity's 2D physics (UnityEngine Physics2D): Collision2D (what OnCollision*2D get) and RaycastHit2D (what Linecast returns).
using System;

namespace UnityEngine
{
	public class Collision2D
	{
		internal Collider2D m_collider;
		internal Rigidbody2D m_rigidbody;

		// The other collider
		public Collider2D collider
		{
			get { return m_collider; }
		}

		public Rigidbody2D rigidbody
		{
			get { return m_rigidbody; }
		}

		public GameObject gameObject
		{
			get { return m_collider != null ? m_collider.gameObject : null; }
		}
	}

	public struct RaycastHit2D
	{
		internal Collider2D m_collider;
		internal Vector2 m_point;
		internal float m_fraction;

		public Collider2D collider
		{
			get { return m_collider; }
		}

		public Vector2 point
		{
			get { return m_point; }
		}

		public static implicit operator bool(RaycastHit2D hit)
		{
			return !ReferenceEquals(hit.m_collider, null);
		}
	}
}
