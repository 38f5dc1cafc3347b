/*
 * Moves a bee through a chain of tweens: each FlightTween picks a random local target within
 * ±oscillationMagnitude, eases there over oscillationFrequency seconds, and calls itself again on
 * completion until Disable kills the chain.
 */
using UnityEngine;
using Holoville.HOTween;

public class AirBeeObject : AirObject {
	
	// Update is called once per frame
	void Update () {
	}
	
	void FlightTween() {
		m_oscillationCycle += Time.deltaTime * oscillationFrequency;
		
		if (m_oscillationCycle > (360f)) {
			m_oscillationCycle = 0f;
		}

		float angle = (m_oscillationCycle * Mathf.PI) / (180); 
		float hyp = 1f;

		// hyp1 is 1/cos(angle), so x1 is |tan(angle)|; for example, at 45 degrees slope is 1 and
		// the target y becomes adj + opp.
		float hyp1 = hyp / Mathf.Cos(angle);
		float x1 = Mathf.Sqrt(Mathf.Pow(hyp1, 2) - Mathf.Pow(hyp, 2));
		float slope = x1 / hyp;

		float opp = Random.Range(-oscillationMagnitude, oscillationMagnitude);
		float adj = Random.Range(-oscillationMagnitude, oscillationMagnitude);
		float adj1 = slope * adj + opp;

		Vector3 heading = new Vector3(adj, adj1, 0f);

		HOTween.To(transform, oscillationFrequency, new TweenParms().Prop("localPosition", heading)
		                                                       .Ease(EaseType.EaseInOutSine)
		                                                       .OnComplete(FlightTween));
	}
	
	public override void Enable() {
		FlightTween();
		base.Enable();
	}
	
	public override void Disable() {
		HOTween.Kill(transform);
		transform.localPosition = Vector3.zero;

		base.Disable();
	}
}
