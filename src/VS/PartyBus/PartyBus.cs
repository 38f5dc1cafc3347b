/*
 * Runs the end-of-game party bus: on ShowKillScreen it shows the bus at the spawner's x, tweens
 * this object to local x 0 over five seconds, then raises the static JumpOnBus. GameReset puts it
 * back at the start, hides the bus and makes its collider a trigger again.
 */
using UnityEngine;
using Holoville.HOTween;

public class PartyBus : MonoBehaviour
{
	public static System.Action JumpOnBus;

	const float TRANSLATE_TIME = 5f;

	private Vector3 m_startPosition;

	[SerializeField]
	private Transform m_spawner;

	[SerializeField]
	private Transform m_partyBusTransform;

	private TweenParms m_translateParms;
	
	void Awake()
	{
		// Mixes the spawner's world x with the bus's local y; ResetPartyBus later applies this as
		// a local position.
		m_startPosition = new Vector3(m_spawner.position.x, m_partyBusTransform.localPosition.y, 0);
		
		// set up tween params
		m_translateParms = new TweenParms();
		m_translateParms.Prop("localPosition", new Vector3(0, m_partyBusTransform.localPosition.y, 0));
		m_translateParms.OnComplete(HandleTranslateFinish);
	}
	
	void Start()
	{
		CouchGameManager.Instance.ShowKillScreen += HandleShowKillScreen;
		CouchGameManager.Instance.GameReset += ResetPartyBus;

		// Negating the slope angle tilts the bus to run along the slope.
		transform.rotation = Quaternion.Euler(new Vector3(0, 0,-CouchGameManager.Instance.Slope.angle));

		NGUITools.SetActive(m_partyBusTransform.gameObject, false);
	}

	public void ResetPartyBus()
	{
		transform.localPosition = m_startPosition;
		collider2D.isTrigger = true;

		NGUITools.SetActive(m_partyBusTransform.gameObject, false);
	}

	void OnTriggerExit2D(Collider2D collider)
	{
		// only collide with the players
		if (collider.gameObject.GetComponent<Couch>() != null)
			collider2D.isTrigger = false;
	}
	
	void HandleTranslateFinish()
	{
		JumpOnBus();
	}

	void HandleShowKillScreen()
	{
		PartyTime();
	}

	void PartyTime()
	{
		// set the position of the party bus
		Vector3 position = m_partyBusTransform.position;
		position.x = m_spawner.position.x;
		
		m_partyBusTransform.position = position;

		NGUITools.SetActive(m_partyBusTransform.gameObject, true);

		// Translate the bus
		HOTween.To(transform, TRANSLATE_TIME, m_translateParms);
	}
}
