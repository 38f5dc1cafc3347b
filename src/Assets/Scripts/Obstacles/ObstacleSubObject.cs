/*
 * Forwards a child's events to its parent obstacle: a trigger with the couch collider raises
 * PlayerCollided, and Enable and Disable toggle any Animator cached by Init.
 */
using UnityEngine;

public class ObstacleSubObject : MonoBehaviour {
	public System.Action<GameObject> PlayerCollided;
	public System.Action<GameObject, Collision2D> GroundCollision;
	
	protected Animator m_animator;
	
	void Awake() {
		
	}
	
	public virtual void Init () {
		m_animator = GetComponent<Animator>();
	}
	
	void OnTriggerEnter2D(Collider2D other){
		if (other == PlayerCouch.CouchCollider && PlayerCollided != null) {
			PlayerCollided(this.gameObject);
		}
	}
	
	/// <summary>
	/// Raised for every 2D collision, not only ground contact; GirlObject filters by collider name.
	/// </summary>
	void OnCollisionEnter2D(Collision2D info) {
		if (GroundCollision != null) {
			GroundCollision(this.gameObject, info);
		}
	}

	public virtual void Enable() {
		if (m_animator != null) {
			m_animator.enabled = true;
		}
	}
	
	public virtual void Disable() {
		if (m_animator != null) {
			m_animator.enabled = false;
		}
	}
}
