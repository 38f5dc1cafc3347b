/*
 * Drives the player's couch: grounded jumps that rise higher while the key is held, a flicker
 * period of invincibility after a non-fatal hit, attaching collected girls by hinge joints, and a
 * launch off screen on game over. Awake wires the couch child's ground check and landing callback,
 * and Start hooks the party bus jump. EnablePhysics subscribes to game-manager events and
 * DisablePhysics removes the same four, so they are meant to be called in pairs. Update reads
 * input and handles state, while FixedUpdate applies forces; both stop early once the game is over
 * or the kill screen is active.
 */
using UnityEngine;

public class PlayerCouch : MonoBehaviour 
{
	/// <summary>
	/// AddForce is called with these values divided by fixedDeltaTime. With a step of 0.02 s, 11.5
	/// becomes 575, which over one physics step is an impulse of 11.5.
	/// </summary>
	private const float BUS_JUMP_Y_FORCE = 11.5f;
	private const float BUS_JUMP_X_FORCE = 80f;

	/// <summary>
	/// Static, and set by EnablePhysics, so it refers to the couch that was enabled most recently.
	/// </summary>
	public static Collider2D CouchCollider;
	public CouchType couchType;
	public Couch couch;
	public float jumpForce;
	public float maxJumpTime;
	public Transform groundCheck;
	public Transform girlSurface;

	/// <summary>
	/// Set when a grounded jump starts and cleared on key release. m_jumpHeld is recomputed each
	/// Update and read in FixedUpdate.
	/// </summary>
	private bool m_jumpInitiated;
	private bool m_jumpHeld;
	private float m_jumpTime;
	private bool m_groundedSoundPlayed;

	public AudioClip jumpSound;
	public AudioClip landSound;
	public AudioClip deathSound;

	private Vector3 initialPosition;

	private bool m_isInvincible;
	/// <summary>
	/// Seconds of invincibility remaining. A non-fatal hit sets it to 1.
	/// </summary>
	private float m_invincibilityTime;

	void Awake()
	{
		couch.groundCheck = groundCheck;
		// Assigned with =, so this replaces any landing handler set earlier.
		couch.CouchLanded = HandleCouchLanded;
	}

	// Use this for initialization
	void Start () 
	{
		// Also a plain assignment, so the bus calls only the couch that started last.
		PartyBus.JumpOnBus = JumpOnPartyBus;
	}

	void JumpOnPartyBus()
	{
		rigidbody2D.AddForce (new Vector2 (BUS_JUMP_X_FORCE, BUS_JUMP_Y_FORCE/Time.fixedDeltaTime));
		AudioManager.Instance.PlaySoundClip (jumpSound, AudioType.GAME_SOUND, 0.117f);
		couch.animator.SetBool ("isJumping", true);
		m_groundedSoundPlayed = false;
	}

	public void DisablePhysics()
	{
		rigidbody2D.angularVelocity = 0f;
		rigidbody2D.velocity = Vector2.zero;
		rigidbody2D.transform.rotation = Quaternion.identity;
		couch.collider2D.isTrigger = true;
		couch.GetComponent<Animator> ().enabled = false;
		girlSurface.collider2D.isTrigger = true;
		rigidbody2D.isKinematic = true;
		// Deactivating the object stops Update and FixedUpdate until EnablePhysics reactivates it.
		gameObject.SetActive (false);
		CouchGameManager.Instance.PlayerCollision -= HandlePlayerCollision;
		CouchGameManager.Instance.GirlCollected -= HandleGirlCollected;
		CouchGameManager.Instance.GameOver -= HandleGameOver;
		// Removing a handler that is not subscribed does nothing, so calling DisablePhysics again
		// through a reset leaves the events unchanged.
		CouchGameManager.Instance.GameReset -= DisablePhysics;
	}

	public void EnablePhysics()
	{
		// Captured here so that FixedUpdate can pin x to this value while the couch is airborne.
		initialPosition = transform.localPosition;
		CouchCollider = couch.collider2D;
		couch.collider2D.isTrigger = false;
		couch.GetComponent<Animator> ().enabled = true;
		girlSurface.collider2D.isTrigger = false;
		rigidbody2D.isKinematic = false;
		gameObject.SetActive (true);
		CouchGameManager.Instance.PlayerCollision += HandlePlayerCollision;
		CouchGameManager.Instance.GirlCollected += HandleGirlCollected;
		CouchGameManager.Instance.GameOver += HandleGameOver;
		CouchGameManager.Instance.GameReset += DisablePhysics;
	}
	
	// Update is called once per frame
	void Update () 
	{
		girlSurface.localPosition = transform.localPosition;

		if (CouchGameManager.Instance.IsGameOver || CouchGameManager.Instance.KillScreenActive) {
			// Once the game is over the couch falls freely. Physics is shut off when it drops
			// below -5, and isKinematic keeps this from happening twice.
			if (transform.localPosition.y < -5f && !rigidbody2D.isKinematic) {
				DisablePhysics ();
			}

			return;
		}

		if (m_invincibilityTime > 0) {
			// Hides the couch on alternate frames to make it flicker.
			couch.renderer.enabled = Time.frameCount%2 == 0;
			m_invincibilityTime -= Time.deltaTime;
			if (m_invincibilityTime <= 0) {
				m_isInvincible = false;
				m_invincibilityTime = 0;
				couch.renderer.enabled = true;
				couch.collider2D.enabled = true;
			}
		}

		bool actionDown = InputController.GetActionKeyDown( ActionCode.JUMP);

		if (actionDown && couch.isGrounded) 
		{
			rigidbody2D.AddForce( new Vector2( 0f, jumpForce/Time.fixedDeltaTime ) );
			m_jumpInitiated = true;
			m_groundedSoundPlayed = false;
			AudioManager.Instance.PlaySoundClip (jumpSound, AudioType.GAME_SOUND, 0.117f);
			couch.animator.SetBool ("isJumping", true);
		} 

		// Clamps the couch so it never sinks below the start height.
		if (transform.localPosition.y < CouchGameMain.START_POSITION.y) 
		{
			transform.localPosition = CouchGameMain.START_POSITION;
		}

		CheckJumpHold ();
	}

	void CheckJumpHold()
	{
		// A hold counts only when the press began a grounded jump, so holding the key in mid-air
		// adds no lift.
		m_jumpHeld = InputController.GetActionKey( ActionCode.JUMP ) && m_jumpInitiated;

		if (m_jumpHeld) 
		{
			m_jumpTime += Time.deltaTime;
		} 
		else 
		{
			m_jumpTime = 0;
		}

		if (InputController.GetActionKeyUp (ActionCode.JUMP)) 
		{
			m_jumpInitiated = false;
		}
	}

	void FixedUpdate()
	{
		if (CouchGameManager.Instance.IsGameOver || CouchGameManager.Instance.KillScreenActive) {
			return;
		}

		if (!couch.isGrounded)
		{
			//Fix to rotation of object to account for registration point issues, basically this just overwrites the rotation to compare only on the x axis
			rigidbody2D.transform.rotation = Quaternion.Euler (new Vector3(0,0,rigidbody2D.velocity.y));

			//Constrain x axis position since not on ground
			Vector3 pos = rigidbody2D.transform.localPosition;
			pos.x = initialPosition.x;
			rigidbody2D.transform.localPosition = pos;

		}

		// Adds lift on each physics step while the key is held, until maxJumpTime has passed. The
		// lift is scaled by gravityScale so it keeps pace with the body's gravity.
		if( m_jumpHeld && m_jumpTime < maxJumpTime )
		{
			rigidbody2D.AddForce( new Vector2( 0f, jumpForce * rigidbody2D.gravityScale ) );
		}
	}

	void HandleCouchLanded()
	{
		// The flag allows one landing sound per jump. Both jump paths clear it.
		if (!m_groundedSoundPlayed) {
			m_jumpTime = 0;
			m_groundedSoundPlayed = true;
			AudioManager.Instance.PlaySoundClip (landSound, AudioType.GAME_SOUND, 0.379f);
		}
	}

	void HandlePlayerCollision( GameObject sender )
	{
		if( CouchGameManager.DEBUG_GAME_OVER ){
			return;
		}

		if (!m_isInvincible) {
			CouchGameManager.Instance.SubtractLife();
			AnalyticsManager.instance.AppFlowObstacleCollision(sender);
			ShowOuchSprite ();
			// Lives are read after SubtractLife, so this branch runs on the hit that removes the
			// last life.
			if( CouchGameManager.Instance.PlayerLives == 0 )
			{
				CouchGameManager.Instance.GameOver();
				AnalyticsManager.instance.AppFlowPlayerDeath(sender);

				// On death, the ouch sound plays only if no girls were collected.
				if( CouchGameManager.Instance.GirlsCollected == 0 )
				{
					AudioManager.Instance.PlayRandomSound(AudioType.BOY_OUCH_SOUND, 1f);
				}
			}
			else
			{
				m_isInvincible = true;
				m_invincibilityTime = 1f;
				AudioManager.Instance.PlayRandomSound(AudioType.BOY_OUCH_SOUND, 1f);
			}
		}
	}

	void HandleGirlCollected( GirlObject girlObject )
	{
		// Girls beyond the couch's maximum are disabled instead of being attached.
		if (CouchGameManager.Instance.GirlsCollected <= CouchGameManager.Instance.GetGirlsOnCouchMax()) 
		{
			HingeJoint2D joint = girlObject.attachLimb.AddComponent< HingeJoint2D >();
			joint.connectedBody = rigidbody2D;
			joint.anchor = girlObject.attachPoint.localPosition;
			float randomX = Random.Range( -0.5f, 0.5f );
			float randomY = Random.Range( 0.2f, 0.6f );
			// Attaches at a random point on the couch, with x in [-0.5, 0.5] and y in [0.2, 0.6].
			joint.connectedAnchor = new Vector3( randomX, randomY, 0f );
			girlObject.attachmentJoint = joint;
		} 
		else 
		{
			girlObject.Disable ();
		}
	}

	void HandleGameOver() 
	{
		AudioManager.Instance.PlaySoundClip (deathSound, AudioType.GAME_SOUND, 0.7f);
		CouchGameManager.Instance.PlayerCollision -= HandlePlayerCollision;
		couch.collider2D.isTrigger = true;
		girlSurface.collider2D.isTrigger = true;
		// Divided by the frame's deltaTime, so the strength of the launch depends on the length of
		// the frame in which game over fires.
		rigidbody2D.AddForce (new Vector2 (0f, 11f/Time.deltaTime));
		rigidbody2D.AddTorque (10f / Time.deltaTime);
	}

	void HandleGameReset()
	{

	}

	void ShowOuchSprite()
	{
		GameObject ouchSprite = Instantiate(Resources.Load("Prefabs/OuchSprite")) as GameObject;
		// Tells the sprite whether this hit was the fatal one.
		ouchSprite.GetComponent<OuchSprite>().Animate(CouchGameManager.Instance.PlayerLives == 0, transform.position);
	}
}
