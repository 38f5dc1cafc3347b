// Stand-in for Unity's engine (UnityEngine): the object model base (Object: name, instance ids, null-on-destroy, Instantiate, Destroy, FindObject(s)OfType).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int s_nextInstanceId = 1;

		private readonly int m_instanceId;
		private string m_name;
		internal bool m_destroyed;
		internal bool m_destroyQueued;

		public Object()
		{
			m_instanceId = s_nextInstanceId++;
		}

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public override string ToString()
		{
			return (name ?? "") + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other) || (other == null && m_destroyed);
		}

		public override int GetHashCode()
		{
			return m_instanceId;
		}

		private static bool CompareObjects(Object a, Object b)
		{
			bool aNull = (object)a == null;
			bool bNull = (object)b == null;
			if (aNull && bNull)
				return true;
			if (bNull)
				return a.m_destroyed;
			if (aNull)
				return b.m_destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b)
		{
			return CompareObjects(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !CompareObjects(a, b);
		}

		public static implicit operator bool(Object o)
		{
			return (object)o != null && !o.m_destroyed;
		}

		#region Instantiate

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original);
		}

		#endregion

		#region Destroy

		public static void Destroy(Object obj)
		{
			if ((object)obj == null || obj.m_destroyed || obj.m_destroyQueued)
				return;
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			obj.m_destroyQueued = true;
			Scene.QueueDestroy(obj);
		}

		#endregion

		#region Find

		private static List<Object> FindAll(Type type, bool firstOnly)
		{
			List<Object> result = new List<Object>();
			// Only game objects and components are searched, and a search for Object itself takes
			// the component branch, so FindObjectsOfType<Object> returns components only, unlike
			// Unity, which returns the game objects too.
			if (type == typeof(GameObject))
			{
				foreach (GameObject go in Scene.s_objects)
				{
					if (go.m_activeInHierarchy && !go.m_destroyed)
					{
						result.Add(go);
						if (firstOnly)
							break;
					}
				}
			}
			else
			{
				foreach (Component c in Scene.s_components)
				{
					if (type.IsInstanceOfType(c) && !c.m_destroyed && c.m_gameObject.m_activeInHierarchy)
					{
						result.Add(c);
						if (firstOnly)
							break;
					}
				}
			}
			return result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> all = FindAll(typeof(T), false);
			T[] result = new T[all.Count];
			for (int i = 0; i < all.Count; i++)
				result[i] = (T)all[i];
			return result;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			List<Object> all = FindAll(type, true);
			return all.Count > 0 ? all[0] : null;
		}

		#endregion
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
