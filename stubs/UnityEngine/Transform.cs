// Stand-in for Unity's engine (UnityEngine): Transform (hierarchy, local and world position, rotation, scale, matrices, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		// world cache; invariant: a dirty transform has only dirty descendants
		private bool m_dirty = true;
		private Matrix4x4 m_localToWorld;
		private Quaternion m_worldRotation;
		private Vector3 m_lossyScale;
		private bool m_worldToLocalValid;
		private Matrix4x4 m_worldToLocal;

		internal Transform()
		{
		}

		private void MarkDirty()
		{
			if (m_dirty)
				return;
			m_dirty = true;
			for (int i = 0; i < m_children.Count; i++)
				m_children[i].MarkDirty();
		}

		private void ForceDirty()
		{
			m_dirty = false;
			MarkDirty();
		}

		private void Clean()
		{
			if (!m_dirty)
				return;
			Matrix4x4 local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
			if (m_parent == null)
			{
				m_localToWorld = local;
				m_worldRotation = m_localRotation;
				m_lossyScale = m_localScale;
			}
			else
			{
				m_parent.Clean();
				m_localToWorld = m_parent.m_localToWorld * local;
				m_worldRotation = m_parent.m_worldRotation * m_localRotation;
				m_lossyScale = Vector3.Scale(m_parent.m_lossyScale, m_localScale);
			}
			m_worldToLocalValid = false;
			m_dirty = false;
		}

		#region Local values

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set
			{
				m_localPosition = value;
				MarkDirty();
			}
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set
			{
				m_localRotation = value;
				MarkDirty();
			}
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set
			{
				m_localScale = value;
				MarkDirty();
			}
		}

		#endregion

		#region World values

		public Vector3 position
		{
			get
			{
				Clean();
				return new Vector3(m_localToWorld.m03, m_localToWorld.m13, m_localToWorld.m23);
			}
			set
			{
				m_localPosition = m_parent == null ? value : m_parent.worldToLocalMatrix.MultiplyPoint3x4(value);
				MarkDirty();
			}
		}

		public Quaternion rotation
		{
			get
			{
				Clean();
				return m_worldRotation;
			}
			set
			{
				m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
				MarkDirty();
			}
		}

		public Vector3 lossyScale
		{
			get
			{
				Clean();
				return m_lossyScale;
			}
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Clean();
				return m_localToWorld;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Clean();
				if (!m_worldToLocalValid)
				{
					m_worldToLocal = m_localToWorld.inverse;
					m_worldToLocalValid = true;
				}
				return m_worldToLocal;
			}
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			return localToWorldMatrix.MultiplyPoint3x4(point);
		}

		#endregion

		#region Hierarchy

		/// <summary>
		/// Only a setter exists here, unlike Unity, where parent can also be read.
		/// </summary>
		public Transform parent
		{
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			if ((object)newParent == (object)m_parent)
				return;
			for (Transform t = newParent; t != null; t = t.m_parent)
			{
				if (t == this)
				{
					Debug.LogError("Can't parent '" + name + "' under its own child.");
					return;
				}
			}

			Vector3 worldPosition = Vector3.zero;
			Quaternion worldRotation = Quaternion.identity;
			Vector3 worldScale = Vector3.one;
			if (worldPositionStays)
			{
				worldPosition = position;
				worldRotation = rotation;
				worldScale = lossyScale;
			}

			SetParentRaw(newParent);

			if (worldPositionStays)
			{
				if (newParent == null)
				{
					m_localPosition = worldPosition;
					m_localRotation = worldRotation;
					m_localScale = worldScale;
				}
				else
				{
					m_localPosition = newParent.worldToLocalMatrix.MultiplyPoint3x4(worldPosition);
					m_localRotation = Quaternion.Inverse(newParent.rotation) * worldRotation;
					Vector3 ps = newParent.lossyScale;
					m_localScale = new Vector3(
						ps.x != 0f ? worldScale.x / ps.x : worldScale.x,
						ps.y != 0f ? worldScale.y / ps.y : worldScale.y,
						ps.z != 0f ? worldScale.z / ps.z : worldScale.z);
				}
				ForceDirty();
			}

			m_gameObject.OnParentChanged();
		}

		// Links without keeping world values and without activation/scene effects
		internal void SetParentRaw(Transform newParent)
		{
			if (m_parent != null)
				m_parent.m_children.Remove(this);
			m_parent = newParent;
			if (newParent != null)
				newParent.m_children.Add(this);
			ForceDirty();
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, unlike Unity,
		/// which throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		/// <summary>
		/// A null name returns null in this stub, unlike Unity, which throws ArgumentNullException.
		/// </summary>
		public Transform Find(string name)
		{
			if (name == null)
				return null;
			Transform current = this;
			string[] parts = name.Split('/');
			foreach (string part in parts)
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform child in current.m_children)
				{
					if (!child.m_destroyed && child.m_gameObject.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}

		#endregion

		internal override void CopyFrom(Component source, Func<Object, Object> map)
		{
			base.CopyFrom(source, map);
			Transform t = (Transform)source;
			m_localPosition = t.m_localPosition;
			m_localRotation = t.m_localRotation;
			m_localScale = t.m_localScale;
			ForceDirty();
		}
	}
}
