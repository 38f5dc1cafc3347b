/*
 * Animates one life icon: AnimateOut plays the animator and drops it two units below its start
 * before hiding it, AnimateIn bounces it into place from two units below, and Reset shows it back
 * at the start.
 */
using UnityEngine;
using Holoville.HOTween;

public class LifeHeart : MonoBehaviour
{
	private Animator m_animator;
	public Vector3 m_initialPosition;

	void Awake()
	{
		m_initialPosition = transform.localPosition;
		m_animator = GetComponentInChildren<Animator>();
		m_animator.SetBool("animate", false);
	}

	void Update()
	{
	
	}

	public void AnimateOut()
	{
		// Kills a running tween first so an in and an out cannot fight over localPosition.
		if(HOTween.IsTweening(transform))
			HOTween.Kill(transform);
		
		transform.localPosition = m_initialPosition;
		m_animator.SetBool("animate", true);

		// The true flag makes the target relative, an offset of (0, -2, 0) from the position just
		// set.
		TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(0, -2, 0), true)
			.Ease(EaseType.EaseInQuad)
			.OnComplete(HandleOnComplete);

		HOTween.To(transform, .7f, parms);
	}

	public void AnimateIn()
	{
		if(HOTween.IsTweening(transform))
			HOTween.Kill(transform);

		gameObject.SetActive(true);
		m_animator.SetBool("animate", false);

		transform.localPosition = m_initialPosition; 

		TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(0, -2, 0), true)
			.Ease(EaseType.EaseOutBounce);

		HOTween.From(transform, .7f, parms);
	}

	void  HandleOnComplete()
	{
		gameObject.SetActive(false);
	}

	public void Reset()
	{
		gameObject.SetActive(true);
		transform.localPosition = m_initialPosition;
	}
}
