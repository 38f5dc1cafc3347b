/*
 * Reuses objects cloned from one template. New hands out the oldest stored object, or makes a
 * fresh clone and runs init on it when the queue is empty. Store puts an object back. The count
 * constructor builds that many clones up front. The pool itself never resets or deactivates what
 * it holds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ObjectPool<T> where T : UnityEngine.Object
{
	private T m_template;
	private Action<T> m_init;
	private Queue<T> m_storedObjects;

	public ObjectPool(T template, Action<T> init)
	{
		m_template = template;
		m_init = init;
		m_storedObjects = new Queue<T>();
	}

	public ObjectPool(int count, T template, Action<T> init) : this(template, init)
	{
		for (int i = 0; i < count; i++)
		{
			m_storedObjects.Enqueue(Create());
		}
	}

	public T New()
	{
		if (m_storedObjects.Count > 0)
			return m_storedObjects.Dequeue();

		return Create();
	}

	public void Store(T storedObject)
	{
		m_storedObjects.Enqueue(storedObject);
	}

	private T Create()
	{
		T newObject = (T)UnityEngine.Object.Instantiate(m_template);

		if (m_init != null)
			m_init(newObject);

		return newObject;
	}
}
