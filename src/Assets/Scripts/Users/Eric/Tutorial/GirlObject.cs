/*
 * A ground-type girl built from sprite parts: while scrolling she waves and steps through looping
 * HOTween sequences and plays a callout, and when the couch touches a part she stops animating,
 * becomes a ragdoll and is reported as collected. On game over her parts get a push, an attached
 * girl screams, and the first ground hit plays a splat. Reset, run on GameReset and from Disable,
 * removes handlers, tweens and the joint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class GirlObject : PlayerObstacleBase {
	/// <summary>
	/// Indices into parts, so parts must be ordered to match and hold at least six entries.
	/// </summary>
	private const int TORSO = 0;
	private const int LEFT_ARM = 2;
	private const int RIGHT_ARM = 3;
	private const int LEFT_LEG = 4;
	private const int RIGHT_LEG = 5;
	private const float CALLOUT_TIME = 1.5f;

	public AudioClip calloutSound;
	public AudioClip pickupSound;

	public AudioClip splatSound;
	public SplatSprite splatTemplate;

	public GirlHeart[] hearts;
	public List<SpriteRenderer> parts;
	public GameObject attachLimb;
	public Transform attachPoint;
	[HideInInspector]
	public HingeJoint2D attachmentJoint;
	
	private float m_calloutTimer;
	private bool m_splatPlaced;
	private bool m_attached;
	private Sequence m_armSequence;
	private Sequence m_legSequence;

	/// <summary>
	/// Captured once, on the first Init; a transform repeated in parts makes Add throw.
	/// </summary>
	Dictionary<Transform, Vector3> startingLocalPositions;
	Dictionary<Transform, Quaternion> startingLocalRotations;

	/// <summary>
	/// Fixed arm poses set before each animation so the relative rotation tweens start from the
	/// same angle every time.
	/// </summary>
	Quaternion leftArmStartRotation = Quaternion.Euler(new Vector3(0f, 0f, -70f));
	Quaternion rightArmStartRotation = Quaternion.Euler(new Vector3(0f, 0f, 110f));

	public override void Init() {
		m_obstacleType = ObstacleType.GROUND;
		
		CouchGameManager.Instance.GameOver += HandleGameOver;
		CouchGameManager.Instance.GameReset += Reset;

		if (startingLocalPositions == null) {
			startingLocalPositions = new Dictionary<Transform, Vector3>();
			startingLocalRotations = new Dictionary<Transform, Quaternion>();

			foreach (SpriteRenderer part in parts) {
				startingLocalPositions.Add(part.transform, part.transform.localPosition);
				startingLocalRotations.Add(part.transform, part.transform.localRotation);
			}
		}
		base.Init();
	}
	
	void SetToKinematic() {
		foreach (SpriteRenderer part in parts) {
			if (part.rigidbody2D != null) {
				ObstacleSubObject subObject = part.transform.GetComponent<ObstacleSubObject>();
				if (subObject != null) {
					// Added on every Enable and removed by Reset, or by HandlePlayerCollision for
					// the touched part.
					subObject.PlayerCollided += HandlePlayerCollision;
				}
				part.collider2D.isTrigger = true;
				part.rigidbody2D.isKinematic = true;
				part.gameObject.layer = LayerMask.NameToLayer("Girls");
				part.sortingLayerName = "Sidewalk";
				part.transform.localPosition = startingLocalPositions[part.transform];
				part.transform.localRotation = startingLocalRotations[part.transform];
			}
		}
	}
	
	void SetToRagdoll() {
		// m_attached stops OnUpdate and CheckPathCompletion from driving the girl along the path
		// from now on.
		m_attached = true;
		foreach (SpriteRenderer part in parts) {
			if (part.rigidbody2D != null) {
				ObstacleSubObject subObject = part.transform.GetComponent<ObstacleSubObject>();
				if (subObject != null) {
			  		// To prevent multiple collisions
					part.collider2D.isTrigger = false;
				}
				part.rigidbody2D.isKinematic = false;
				part.gameObject.layer = LayerMask.NameToLayer("PlayerAttach");
				part.sortingLayerName = "Player";
			}
		}
	}
	
	public override void Enable() {
		base.Enable();
		SetToKinematic();
		StartAnimation();
	}
	
	void HandleGameOver() {
		if (!IsActive) { return; }

		if (attachmentJoint != null) {
			DestroyAttachmentJoint();
		}

		foreach (SpriteRenderer part in parts) {
			if (part.rigidbody2D != null) {
				// Kinematic parts ignore forces, so only a ragdolled girl is actually thrown; the
				// force is applied at the couch collider's position.
				part.rigidbody2D.AddForceAtPosition(new Vector2(0.05f, 0.3f), PlayerCouch.CouchCollider.transform.position);
				ObstacleSubObject subObject = part.transform.GetComponent<ObstacleSubObject>();
				if (subObject != null) {
					subObject.GroundCollision += HandleGroundCollided;
				}
			}
		}

		if (m_attached) {
			// A 1–100 ms random delay staggers the screams when several attached girls react in
			// the same frame.
			float randomDelay = Random.Range(0.001f, 0.100f);
			StartCoroutine(Scream(randomDelay));
		}
	}
	
	void DestroyAttachmentJoint() {
		// Clearing connectedBody releases the connected body at once, since Destroy only takes
		// effect at the end of the frame.
		attachmentJoint.connectedBody = null;
		Destroy(attachmentJoint);
	}

	IEnumerator Scream(float delay) {
		yield return new WaitForSeconds(delay);
		AudioManager.Instance.PlayRandomSound(AudioType.SCREAM_SOUND, 0.6f);
		yield return null;
	}
	
	protected override void OnUpdate(Vector3 localSlopePosition) {
		// Once attached, physics moves the girl, so the slope path update and the callouts stop.
		if (m_attached) { return; }
		base.OnUpdate(localSlopePosition);

		m_calloutTimer += Time.deltaTime;

		// For example, at 60 fps the callout repeats about every 91 frames, each time the timer
		// passes 1.5 s.
		if (m_calloutTimer > CALLOUT_TIME) {
			m_calloutTimer = 0.0f;
			AudioManager.Instance.PlaySoundClip(calloutSound, AudioType.GAME_SOUND);
		}
	}
	
	protected override void CheckPathCompletion() {
		if (m_attached) { return; }
		base.CheckPathCompletion();
	}
	
	void Reset() {
		m_attached = false;
		m_splatPlaced = false;
		m_calloutTimer = 0.0f;

		StopAnimation();
		foreach (SpriteRenderer part in parts) {
			if (part.rigidbody2D != null) {
				ObstacleSubObject subObject = part.transform.GetComponent<ObstacleSubObject>();
				if (subObject != null && subObject.PlayerCollided != null) {
					subObject.PlayerCollided -= HandlePlayerCollision;
				}
				if (subObject != null) {
					subObject.GroundCollision -= HandleGroundCollided;
				}
			}
		}

		if (attachmentJoint != null) {
			DestroyAttachmentJoint();
		}
	}
	
	void HandleGroundCollided (GameObject sender, Collision2D info)
	{
		// Make sure the game is over, and that we are hitting the ground and not anything else
		if (info.collider.name == "GroundCollider") {
			// m_splatPlaced is shared by all parts, so a girl plays the splat and ouch sounds only
			// once until Reset.
			if (CouchGameManager.Instance.IsGameOver && !m_splatPlaced) {
				m_splatPlaced = true;
				AudioManager.Instance.PlaySoundClip(splatSound, AudioType.GAME_SOUND, 0.4f);
				AudioManager.Instance.PlayRandomSound(AudioType.GIRL_OUCH_SOUND, 0.6f);

				sender.GetComponent<ObstacleSubObject>().GroundCollision -= HandleGroundCollided;
			}
		}
	}
	
	public override void Disable() {
		base.Disable();
		Reset();
	}
	
	void StartAnimation() {
		TweenParms parms = new TweenParms();
		// The third argument makes the 35° rotation relative, so From starts each arm 35° past its
		// start pose and eases back.
		parms.Prop("localRotation", Quaternion.Euler(new Vector3(0f, 0f, 35f)), true);
		parms.Ease(EaseType.EaseInOutQuad);
		
		parts[LEFT_ARM].transform.localRotation = leftArmStartRotation;
		parts[RIGHT_ARM].transform.localRotation = rightArmStartRotation;
		
		m_armSequence = new Sequence();
		m_armSequence.Insert(0f, HOTween.From(parts[LEFT_ARM].transform, 1f, parms));
		
		Tweener innerTween = HOTween.From(parts[RIGHT_ARM].transform, 0.1f, parms);
		
		float sequenceTime = 0f;
		
		// Schedules the same 0.1 s right-arm tween at 0, 0.2 … 1.0 s, with a Reverse callback 0.1
		// s after each, giving quick waves beside the slow left arm.
		for (int i = 0; i < 6; ++i) {
			sequenceTime = (i * 0.2f);
			m_armSequence.Insert(sequenceTime, innerTween);
			
			sequenceTime += 0.1f;

			m_armSequence.InsertCallback(sequenceTime, () => {
				innerTween.Reverse(); } );
		}
		
		m_armSequence.loops = -1;
		m_armSequence.loopType = LoopType.Yoyo;
		
		// And start them 
		m_armSequence.Play();
		
		// Give the legs a separate tween
		TweenParms legParms = new TweenParms();
		legParms.Prop("localPosition", new Vector3(0f, 0.075f, 0f), true);
		legParms.Ease(EaseType.EaseOutQuad);
		
		m_legSequence = new Sequence();
		// The right leg rises 0.075 while the left starts 0.075 up and drops, so the legs
		// alternate.
		m_legSequence.Insert(0.01f, HOTween.To(parts[RIGHT_LEG].transform, 0.1f, legParms));
		m_legSequence.Insert(0.01f, HOTween.From(parts[LEFT_LEG].transform, 0.1f, legParms));
		
		m_legSequence.loops = -1;
		m_legSequence.loopType = LoopType.Yoyo;
		m_legSequence.Play();

		foreach (GirlHeart heart in hearts) {
			heart.Enable();
		}

		AudioManager.Instance.PlaySoundClip(calloutSound, AudioType.GAME_SOUND, 1f);
	}

	void StopAnimation() {
		// Both sequences exist only after StartAnimation, so a Reset before any Enable skips the
		// tween kills.
		if (m_armSequence != null && m_legSequence != null) {
			KillTweensForPart(parts[LEFT_ARM].transform);
			KillTweensForPart(parts[RIGHT_ARM].transform);
			KillTweensForPart(parts[LEFT_LEG].transform);
			KillTweensForPart(parts[RIGHT_LEG].transform);
			m_armSequence.Kill();
			m_legSequence.Kill();
		}
		foreach (GirlHeart heart in hearts) {
			heart.Disable();
		}
	}

	void KillTweensForPart(Transform part) {
		List<Tweener> tweeners = HOTween.GetTweenersByTarget(part, true);

		foreach (Tweener tweener in tweeners) {
			tweener.Kill();
		}
	}

	protected override void HandlePlayerCollision(GameObject sender) {
		// Only the touched part is unhooked; the others stay subscribed, but SetToRagdoll makes
		// their colliders solid, and ObstacleSubObject raises PlayerCollided only from triggers.
		sender.GetComponent<ObstacleSubObject>().PlayerCollided -= HandlePlayerCollision;
		StopAnimation();
		SetToRagdoll();
		CouchGameManager.Instance.GirlCollected(this);
		AudioManager.Instance.PlaySoundClip(pickupSound, AudioType.GAME_SOUND, 1f);
	}
}
