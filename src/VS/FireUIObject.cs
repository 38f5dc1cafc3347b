/*
 * Stores the object's starting local scale in Awake so menu highlight tweens can return to it.
 */
using UnityEngine;
using System;

public class FireUIObject : MonoBehaviour
{
	public Action fireUIObjectAction;

	public Vector3 originalScale
	{
		get { return m_originalScale; }
	}

	private Vector3 m_originalScale;

	void Awake()
	{
		m_originalScale = transform.localScale;
	}
}
