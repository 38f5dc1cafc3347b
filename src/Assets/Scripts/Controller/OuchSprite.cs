/*
 * Plays a one-shot hit effect. Animate places the sprite and tweens its scale and position
 * together, and when the tween completes HandleDestroy removes the game object, so each instance
 * serves a single call.
 */
using UnityEngine;
using Holoville.HOTween;

public class OuchSprite : MonoBehaviour
{
	public float m_lifetimeSeconds = 0.8f;

	public void Animate(bool isGameOver, Vector3 worldStartPosition)
	{
		Vector3 finalDestination;
		TweenParms tweenParms = new TweenParms();

		if(isGameOver)
		{
			transform.position = Vector3.zero;
			finalDestination = Vector3.zero;
			
			m_lifetimeSeconds = 0.7f;
			tweenParms.Prop("localScale", new Vector3(3, 3, 3));
		}
		else
		{
			// don't allow the collision "poof" to go off-screen
			if(worldStartPosition.y > 2.0f)
			{
				worldStartPosition.y = 2.0f;
			}
			
			transform.position = worldStartPosition;
			finalDestination = new Vector3(-1.5f, 2.0f, 0);
			
			m_lifetimeSeconds = 0.4f;
			tweenParms.Prop("localScale", new Vector3(1.5f, 1.5f, 1.5f));
		}

		tweenParms.Prop("position", finalDestination, true);
		tweenParms.Ease(EaseType.EaseOutQuad);
		tweenParms.OnComplete(HandleDestroy);
		HOTween.To(transform, m_lifetimeSeconds, tweenParms);
	}

	void Update()
	{
		
	}

	private void HandleDestroy()
	{
		Destroy(gameObject);
	}
}
