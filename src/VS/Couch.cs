/*
 * Tracks whether the couch stands on ground; when it hits the ground collider or the party bus it
 * ends the jump animation and raises CouchLanded, and a bus hit also shows the congratulation
 * screen.
 */
using UnityEngine;
using System;

public class Couch : MonoBehaviour
{
	public System.Action CouchLanded;

	[HideInInspector]
	public Transform groundCheck;
	[HideInInspector]
	public Animator animator;
	[HideInInspector]
	public bool isGrounded = false;

	void Start ()
	{
		animator = GetComponent<Animator>();
	}
	
	void Update ()
	{
		// The mask is one bit shifted to the Ground layer index, so only that layer counts.
		isGrounded = Physics2D.Linecast( transform.position, groundCheck.position, 1 << LayerMask.NameToLayer("Ground"));
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		if( collision.collider.name == "GroundCollider" || collision.collider.name == "PartyBus")
		{
			animator.SetBool("isJumping", false);
			// Invoked without a null check, so a handler must be attached before the first
			// landing.
			CouchLanded();

			if (collision.collider.name == "PartyBus")
			{
				CouchGameManager.Instance.ShowKillScreenCongrats();
			}
		}
	}
}
