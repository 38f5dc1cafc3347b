// Stand-in for Unity's engine (UnityEngine): Component, Behaviour (enabled) and MonoBehaviour (coroutines; messages are in Scene.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject != null ? m_gameObject.m_transform : null; }
		}

		public override string name
		{
			get { return m_gameObject != null ? m_gameObject.name : base.name; }
			set
			{
				if (m_gameObject != null)
					m_gameObject.name = value;
				else
					base.name = value;
			}
		}

		internal virtual void CopyFrom(Component source, Func<Object, Object> map)
		{
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public Renderer renderer
		{
			get { return m_gameObject.GetComponent<Renderer>(); }
		}

		public Collider collider
		{
			get { return m_gameObject.GetComponent<Collider>(); }
		}

		public Collider2D collider2D
		{
			get { return m_gameObject.GetComponent<Collider2D>(); }
		}

		public Rigidbody2D rigidbody2D
		{
			get { return m_gameObject.GetComponent<Rigidbody2D>(); }
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null)
					Scene.OnBehaviourEnabledChanged(mb);
			}
		}

		internal override void CopyFrom(Component source, Func<Object, Object> map)
		{
			base.CopyFrom(source, map);
			m_enabled = ((Behaviour)source).m_enabled;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal BehaviourInfo m_info;
		internal bool m_awoken;
		internal bool m_started;
		internal bool m_live;          // OnEnable delivered, OnDisable not yet
		internal int m_enabledFrame = -1; // frame in which it last became active and enabled
		internal List<Coroutine> m_coroutines;

		public MonoBehaviour()
		{
			m_info = BehaviourInfo.Get(GetType());
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (m_gameObject != null && !m_gameObject.m_activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Scene.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			Scene.StopCoroutines(this);
		}
	}
}
