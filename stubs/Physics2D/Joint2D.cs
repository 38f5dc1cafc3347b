// Stand-in for Unity's 2D physics (UnityEngine Physics2D): Joint2D, AnchoredJoint2D, HingeJoint2D; each fixed step the joint keeps its body's anchor at the connected body's anchor.
using System;

namespace UnityEngine
{
	public class Joint2D : Behaviour
	{
		private Rigidbody2D m_connectedBody;

		public Rigidbody2D connectedBody
		{
			get { return m_connectedBody; }
			set { m_connectedBody = value; }
		}

		internal virtual void Solve(Rigidbody2D body)
		{
		}

		// A connected body inside the cloned hierarchy becomes the clone's
		internal override void CopyFrom(Component source, Func<Object, Object> map)
		{
			base.CopyFrom(source, map);
			Rigidbody2D other = ((Joint2D)source).m_connectedBody;
			m_connectedBody = (object)other != null ? map(other) as Rigidbody2D : null;
		}
	}

	public class AnchoredJoint2D : Joint2D
	{
		private Vector2 m_anchor;
		private Vector2 m_connectedAnchor;

		// In the joint's own local space
		public Vector2 anchor
		{
			set { m_anchor = value; }
		}

		// In the connected body's local space
		public Vector2 connectedAnchor
		{
			set { m_connectedAnchor = value; }
		}

		internal override void Solve(Rigidbody2D body)
		{
			Rigidbody2D other = connectedBody;
			if (other == null)
			{
				return;
			}
			Vector3 from = transform.TransformPoint(new Vector3(m_anchor.x, m_anchor.y, 0f));
			Vector3 to = other.transform.TransformPoint(new Vector3(m_connectedAnchor.x, m_connectedAnchor.y, 0f));
			Transform t = body.transform;
			Vector3 p = t.position;
			p.x += to.x - from.x;
			p.y += to.y - from.y;
			t.position = p;
			body.velocity = other.velocity;
		}

		internal override void CopyFrom(Component source, Func<Object, Object> map)
		{
			base.CopyFrom(source, map);
			AnchoredJoint2D anchored = (AnchoredJoint2D)source;
			m_anchor = anchored.m_anchor;
			m_connectedAnchor = anchored.m_connectedAnchor;
		}
	}

	public sealed class HingeJoint2D : AnchoredJoint2D
	{
	}
}
