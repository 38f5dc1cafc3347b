// Stand-in for Unity's 2D physics (UnityEngine Physics2D): Collider2D and BoxCollider2D, axis-aligned boxes in world space (rotation ignored).
using System;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		private static int s_nextId;

		private bool m_isTrigger;

		// Identifies the collider in Physics2D's contact pairs
		internal readonly int m_id = ++s_nextId;

		internal Rigidbody2D m_body;
		internal bool m_dynamic;
		internal bool m_trigger;
		internal int m_layer;
		internal float m_minX, m_minY, m_maxX, m_maxY;
		internal Collider2D m_nextOfBody;
		internal int m_bodyVersion;
		internal Transform m_bodyParent;

		public bool isTrigger
		{
			get { return m_isTrigger; }
			set { m_isTrigger = value; }
		}

		internal virtual void GetWorldBox(out float minX, out float minY, out float maxX, out float maxY)
		{
			Vector3 p = transform.position;
			minX = maxX = p.x;
			minY = maxY = p.y;
		}

		internal override void CopyFrom(Component source, Func<Object, Object> map)
		{
			base.CopyFrom(source, map);
			m_isTrigger = ((Collider2D)source).m_isTrigger;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		private Vector2 m_size = new Vector2(1f, 1f);
		private Vector2 m_offset;

		public Vector2 size
		{
			set { m_size = value; }
		}

		public Vector2 offset
		{
			set { m_offset = value; }
		}

		/// <summary>
		/// The box always stays axis-aligned: the offset goes through the transform and each
		/// half-size is scaled by the length of its axis column, but rotation never turns the box.
		/// Unity's BoxCollider2D, by contrast, rotates with its transform.
		/// </summary>
		internal override void GetWorldBox(out float minX, out float minY, out float maxX, out float maxY)
		{
			Matrix4x4 m = m_gameObject.m_transform.localToWorldMatrix;
			float ox = m_offset.x;
			float oy = m_offset.y;
			float cx = m.m00 * ox + m.m01 * oy + m.m03;
			float cy = m.m10 * ox + m.m11 * oy + m.m13;
			float hx = m_size.x * 0.5f * (float)Math.Sqrt(m.m00 * m.m00 + m.m10 * m.m10 + m.m20 * m.m20);
			float hy = m_size.y * 0.5f * (float)Math.Sqrt(m.m01 * m.m01 + m.m11 * m.m11 + m.m21 * m.m21);
			if (hx < 0f)
			{
				hx = -hx;
			}
			if (hy < 0f)
			{
				hy = -hy;
			}
			minX = cx - hx;
			maxX = cx + hx;
			minY = cy - hy;
			maxY = cy + hy;
		}

		internal override void CopyFrom(Component source, Func<Object, Object> map)
		{
			base.CopyFrom(source, map);
			BoxCollider2D box = (BoxCollider2D)source;
			m_size = box.m_size;
			m_offset = box.m_offset;
		}
	}
}
