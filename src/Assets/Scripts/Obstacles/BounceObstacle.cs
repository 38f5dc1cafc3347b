/*
 * Bounces an obstacle by tweening its public bounceY field forever in yoyo, then writes startY +
 * bounceY into its local y on each update, optionally spinning it.
 */
using UnityEngine;
using Holoville.HOTween;

public class BounceObstacle : PlayerObstacleBase {
	public float bounceHeight;
	public float bounceTime;
	public BounceType bounceType;
	public bool rotate;

	[HideInInspector]
	public float bounceY;

	private Tweener m_Tweener;

	public override void Init () {
		m_obstacleType = ObstacleType.BOUNCE;
		base.Init();
	}

	public override void Disable () {
		base.Disable();
		bounceY = 0f;
		
		if (m_Tweener != null) {
			HOTween.Kill(m_Tweener);
		}
	}
	
	public override void Enable() {
		base.Enable();
		TweenParms parms = new TweenParms();
		// HOTween finds the field by this name string, so renaming bounceY breaks the tween.
		parms.Prop("bounceY", bounceHeight);
		parms.Loops(-1, LoopType.Yoyo);

		if (bounceType == BounceType.Up) {
			parms.Ease(EaseType.EaseInQuad);
			// From starts at bounceHeight and eases in toward 0, so the obstacle speeds up as it
			// drops; the other branch eases out as it rises to bounceHeight.
			m_Tweener = HOTween.From(this, bounceTime, parms);
		}
		else {
			parms.Ease(EaseType.EaseOutQuad);
			m_Tweener = HOTween.To(this, bounceTime, parms);
		}
	}
	
	protected override void OnUpdate(Vector3 localSlopePosition) {
		// Update the x,y portion of the transform
		localSlopePosition.y = startY + bounceY;
		transform.localPosition = localSlopePosition;
		
		// Update the rotation
		if (rotate) {
			transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, (Time.time * 720f) % 360f));
		}
	}
}
