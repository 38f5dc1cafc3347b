/*
 * Two-sprite building variant of ScrollingHouse that snaps onto the slope at its own x in Awake,
 * finds its bottom and top renderers by a 0 or 1 in their names and blanks them; its Disable only
 * clears both sprites.
 */
using UnityEngine;

public class ScrollingBuilding : ScrollingHouse
{
	void Awake()
	{
		transform.localPosition = CouchGameManager.Instance.GetSlopePosition(transform.localPosition.x);

		SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sprite in sprites)
		{
			if (sprite.transform.name.IndexOf("0") != -1)
			{
				bottom = sprite;
				bottom.sprite = null;
			}
			
			if (sprite.transform.name.IndexOf("1") != -1)
			{
				top = sprite;
				top.sprite = null;
			}
		}
	}

	public override void SetTop(Sprite topSprite)
	{
		top.sprite = topSprite;
	}
	
	public override void SetBottom(Sprite bottomSprite)
	{
		bottom.sprite = bottomSprite;
	}

	public override void Disable()
	{
		top.sprite = null;
		bottom.sprite = null;
	}
}
