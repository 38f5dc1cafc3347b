// Stand-in for Unity's 2D physics (UnityEngine Physics2D): Collision2D (what OnCollision*2D get) and RaycastHit2D (what Linecast returns).

namespace UnityEngine
{
	public class Collision2D
	{
		internal Collider2D m_collider;

		// The other collider
		public Collider2D collider
		{
			get { return m_collider; }
		}
	}

	public struct RaycastHit2D
	{
		internal Collider2D m_collider;
		internal float m_fraction;

		/// <summary>
		/// Unlike Unity, where a hit on a destroyed collider is false, only a null collider makes
		/// it false here.
		/// </summary>
		public static implicit operator bool(RaycastHit2D hit)
		{
			return !ReferenceEquals(hit.m_collider, null);
		}
	}
}
