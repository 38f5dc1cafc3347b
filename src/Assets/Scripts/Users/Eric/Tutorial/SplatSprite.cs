using UnityEngine;
using System.Collections.Generic;

public class SplatSprite : MonoBehaviour {
	public List<Sprite> splats;

	// Use this for initialization
	void Start () {
		// The int Range leaves out the max, so the index runs 0..Count−1. An empty list makes the
		// lookup throw.
		int randomSplat = Random.Range(0, splats.Count);
		GetComponent<SpriteRenderer>().sprite = splats[randomSplat];

		CouchGameManager.Instance.GameReset += HandleReset;
	}

	/// <summary>
	/// Each splat lasts until the next game reset and unsubscribes before it is destroyed.
	/// </summary>
	void HandleReset() {
		CouchGameManager.Instance.GameReset -= HandleReset;
		Destroy(gameObject);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
