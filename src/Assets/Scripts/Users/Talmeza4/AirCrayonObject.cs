/*
 * Bobs like AirObject and also tilts with the cosine of the same phase; Enable picks a random
 * sprite and re-enables the crayon's collider, which switches off when the couch hits the separate
 * non-lethal collider.
 */
using UnityEngine;

public class AirCrayonObject : AirObject {
	public Sprite[] crayonColors;
	public GameObject nonLethalCollider;

	void Start() {
		CollisionDispatcher collisionDispatcher = nonLethalCollider.AddComponent<CollisionDispatcher>();
		collisionDispatcher.CollisionEnter2D = HandleNLCollisionEnter;
	}
	
	// Update is called once per frame
	void Update () {
		m_oscillationCycle += Time.deltaTime * oscillationFrequency;
		
		if (m_oscillationCycle > (Mathf.PI * 2)) {
			m_oscillationCycle = 0f;
		}
		
		Vector3 childLocalPosition = transform.localPosition;
		childLocalPosition.y = Mathf.Sin(m_oscillationCycle) * oscillationMagnitude;
		transform.localPosition = childLocalPosition;

		float cosResult = Mathf.Cos (m_oscillationCycle) * oscillationMagnitude;
		// The tilt leads the bob by a quarter cycle: at phase 0 with magnitude 1 the crayon sits
		// at y 0 tilted −45°, and it is level at the top of the bob.
		transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -cosResult * 45f));
	}

	public override void Enable() {
		GetComponent<SpriteRenderer>().sprite = crayonColors[Random.Range(0, crayonColors.Length)];
		collider2D.enabled = true;
		base.Enable();
	}

	void HandleNLCollisionEnter(Collision2D collision) {
		if (collision.collider == PlayerCouch.CouchCollider) {
			collider2D.enabled = false;
		}
	}
}
