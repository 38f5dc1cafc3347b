/*
 * Makes a heart bob in place. Enable kills any running tween so tweens never stack, records the
 * first local position and resets to it, shows the object, then loops it up 0.15 units and back,
 * half a second each way. Disable kills the tween, restores that position and hides the object.
 */
using UnityEngine;
using Holoville.HOTween;

public class GirlHeart : MonoBehaviour
{
	private const float FLOAT_HEIGHT = 0.15f;
	private const float FLOAT_TIME = 0.5f;

	private Vector3 m_startLocalPosition;
	private bool m_hasStartPosition;

	public void Enable()
	{
		HOTween.Kill(transform);

		if (!m_hasStartPosition)
		{
			m_startLocalPosition = transform.localPosition;
			m_hasStartPosition = true;
		}

		transform.localPosition = m_startLocalPosition;
		gameObject.SetActive(true);

		TweenParms parms = new TweenParms();
		parms.Prop("localPosition", new Vector3(0f, FLOAT_HEIGHT, 0f), true);
		parms.Ease(EaseType.EaseInOutQuad);
		parms.Loops(-1, LoopType.Yoyo);

		HOTween.To(transform, FLOAT_TIME, parms);
	}

	public void Disable()
	{
		HOTween.Kill(transform);

		if (m_hasStartPosition)
			transform.localPosition = m_startLocalPosition;

		gameObject.SetActive(false);
	}
}
