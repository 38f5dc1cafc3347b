/*
 * A player hit grants an extra life, plays a sound and disables the heart, and it skips the base
 * hit report.
 */
using UnityEngine;

public class ExtraLifeHeart : AirObstacle {
	public AudioClip sound1UP;

	protected override void HandlePlayerCollision(GameObject sender) {
		CouchGameManager.Instance.ExtraLifeAttained(this.gameObject);
		AudioManager.Instance.PlaySoundClip(sound1UP, AudioType.GAME_SOUND);
		Disable();
	}
}
