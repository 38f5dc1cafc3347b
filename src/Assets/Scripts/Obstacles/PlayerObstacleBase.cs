/*
 * Base for scrolling obstacles that can hit the player. It exposes the IPlayerObstacle data,
 * reports the first couch trigger of each enable cycle to the game manager through
 * HandlePlayerCollision, lifts its path position by startY, and invokes a one-shot disabled
 * callback.
 */
using UnityEngine;
using System;

public class PlayerObstacleBase : ScrollingObjectBase, IPlayerObstacle {
	public SpriteRenderer previewSprite;
	public System.Action<IPlayerObstacle> ObstacleDisabledCallback {
		get;
		set;
	}
	
	public Sprite Preview {
		get {
			return previewSprite.sprite;
		}
	}
	
	protected ObstacleType m_obstacleType;
	
	public ObstacleType Type {
		get {
			return m_obstacleType;
		}
	}
	
	public ObstacleSubType subType;
	
	public ObstacleSubType SubType {
		get {
			return subType;
		}
	}
	
	public float startY;
	
	public float StartY {
		get {
			return startY;
		}
	}
	
	public int Order {
		get;
		set;
	}
	
	public string ObstacleSequenceAssetName {
		get;
		set;
	}

	private bool m_collisionDispatched;
	
	#region LifeCycle

	public override void Init () {
		base.Init();
	}

	protected override void CalculatePathPoint (float deltaTime)
	{
		// After game over, GROUND and VERTICAL obstacles pass zero elapsed time to the base path
		// step, while other types keep advancing.
		if (CouchGameManager.Instance.IsGameOver) {
			if (m_obstacleType == ObstacleType.GROUND || m_obstacleType == ObstacleType.VERTICAL) {
				deltaTime = 0f;
			}
		}
		base.CalculatePathPoint (deltaTime);
	}

	public override void Disable() {
		base.Disable();
		m_collisionDispatched = false;
		
		// The callback fires once and is then cleared, so whoever spawns the obstacle must set it
		// again for each use.
		if (ObstacleDisabledCallback != null) {
			ObstacleDisabledCallback(this);
			ObstacleDisabledCallback = null;
		}
	}
	
	#endregion

	#region Update
	
	protected override void OnUpdate(Vector3 localSlopePosition) {
		// Used by bouncing objects to offset them slightly
		localSlopePosition.y += StartY;
		base.OnUpdate (localSlopePosition);
	}
	
	#endregion

	#region CollisionHandling

	protected virtual void HandlePlayerCollision(GameObject sender) {
		if (CouchGameManager.Instance.PlayerCollision != null) {
			CouchGameManager.Instance.PlayerCollision(gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D other){
		// m_collisionDispatched stays true until Disable, so repeated trigger entries during one
		// enable cycle reach HandlePlayerCollision only once.
		if (other == PlayerCouch.CouchCollider && !m_collisionDispatched) {
			m_collisionDispatched = true;
			HandlePlayerCollision(gameObject);
		}
	}

	#endregion
}
