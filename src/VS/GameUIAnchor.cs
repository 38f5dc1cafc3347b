using UnityEngine;

public class GameUIAnchor : MonoBehaviour
{
	[HideInInspector]
	public IGameUI uiComponent;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// uiComponent must be set before the first Update.
		uiComponent.PositionFromAnchor(transform);
	}
}
