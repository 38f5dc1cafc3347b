// Stand-in for Unity's engine (UnityEngine): GameObject (components, activation, layer, tag, Find, SendMessage, Unity 4 shortcuts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_activeInHierarchy = true;
		internal bool m_inScene;
		private int m_layer;
		private string m_tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			base.name = name;
			m_inScene = inScene;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (inScene)
			{
				Scene.RegisterObject(this);
				Scene.RegisterComponent(m_transform);
			}
		}

		internal bool inScene
		{
			get { return m_inScene; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public int layer
		{
			get { return m_layer; }
			// Any integer is stored here, whereas Unity's layer setter accepts only 0 to 31.
			set { m_layer = value; }
		}

		public string tag
		{
			get { return m_tag; }
			// Any string is accepted here, whereas Unity rejects, with an error, a tag that is not
			// defined in its tag manager.
			set { m_tag = value; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return m_activeInHierarchy; }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
				return;
			m_activeSelf = value;
			RefreshActive();
		}

		// The whole hierarchy takes its new state first, then its behaviours hear of it (an Awake sees its active children)
		internal void RefreshActive()
		{
			List<GameObject> changed = new List<GameObject>();
			MarkActive(changed);
			foreach (GameObject go in changed)
			{
				if (go.m_activeInHierarchy)
					Scene.OnObjectActivated(go);
				else
					Scene.OnObjectDeactivated(go);
			}
		}

		private void MarkActive(List<GameObject> changed)
		{
			Transform parent = m_transform.m_parent;
			bool now = m_activeSelf && (parent == null || parent.m_gameObject.m_activeInHierarchy);
			if (now == m_activeInHierarchy)
				return;
			m_activeInHierarchy = now;
			changed.Add(this);
			foreach (Transform child in m_transform.m_children)
			{
				child.m_gameObject.MarkActive(changed);
			}
		}

		internal void OnParentChanged()
		{
			Transform parent = m_transform.m_parent;
			bool enteredScene = false;
			if (parent != null && parent.m_gameObject.m_inScene != m_inScene)
			{
				enteredScene = parent.m_gameObject.m_inScene;
				Scene.SetInScene(this, parent.m_gameObject.m_inScene);
			}
			RefreshActive();
			if (enteredScene)
				Scene.AwakeHierarchy(this);
		}

		#region Components

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform))
			{
				Debug.LogError("Can't add component 'Transform' to " + name + " because such a component is already added to the game object!");
				return m_transform;
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			m_components.Add(c);
			Serializer.InitDefaults(c);
			if (m_inScene)
			{
				Scene.RegisterComponent(c);
				Scene.OnComponentAdded(c);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			List<Component> list = m_components;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] is T && !list[i].m_destroyed)
					return (T)(object)list[i];
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			List<Component> list = m_components;
			for (int i = 0; i < list.Count; i++)
			{
				if (type.IsInstanceOfType(list[i]) && !list[i].m_destroyed)
					return list[i];
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component c in m_components)
			{
				if (c is T && !c.m_destroyed)
					result.Add((T)(object)c);
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return FindInChildren<T>(this);
		}

		private static T FindInChildren<T>(GameObject go)
		{
			if (!go.m_activeInHierarchy)
				return default(T);
			T found = go.GetComponent<T>();
			if (found != null)
				return found;
			foreach (Transform child in go.m_transform.m_children)
			{
				found = FindInChildren<T>(child.m_gameObject);
				if (found != null)
					return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> result = new List<T>();
			CollectInChildren(this, includeInactive, result);
			return result.ToArray();
		}

		private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !go.m_activeInHierarchy)
				return;
			foreach (Component c in go.m_components)
			{
				if (c is T && !c.m_destroyed)
					result.Add((T)(object)c);
			}
			foreach (Transform child in go.m_transform.m_children)
				CollectInChildren(child.m_gameObject, includeInactive, result);
		}

		#endregion

		#region Unity 4 shortcuts

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		#endregion

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Scene.SendMessage(this, methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			if (name.IndexOf('/') >= 0)
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Scene.s_objects)
				{
					if (go.m_transform.m_parent != null || !go.m_activeInHierarchy || go.m_destroyed || go.name != rootName)
						continue;
					if (slash < 0)
						return go;
					Transform t = go.m_transform.Find(path.Substring(slash + 1));
					if (t != null && t.m_gameObject.m_activeInHierarchy)
						return t.m_gameObject;
				}
				return null;
			}
			foreach (GameObject go in Scene.s_objects)
			{
				if (go.m_activeInHierarchy && !go.m_destroyed && go.name == name)
					return go;
			}
			return null;
		}
	}
}
