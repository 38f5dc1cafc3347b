/*
 * Scrolling house made of four child sprite renderers, found in Awake by a digit 0 to 3 in their
 * names and blanked until assigned. SetGarage fills one garage side at random, then regroups all
 * four under a container whose origin sits at the bottom centre of their combined bounds. Disable
 * clears the sprites and returns them under this object.
 */
using UnityEngine;

public class ScrollingHouse : ScrollingObjectBase
{
	protected SpriteRenderer top;
	protected SpriteRenderer bottom;
	protected SpriteRenderer garageLeft;
	protected SpriteRenderer garageRight;

	GameObject centeredContainer;

	void Awake()
	{
		SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sprite in sprites)
		{
			// If several children contain the same digit, the last one found fills the slot.
			if (sprite.transform.name.IndexOf("0") != -1)
			{
				top = sprite;
				top.sprite = null;
			}
			
			if (sprite.transform.name.IndexOf("1") != -1)
			{
				garageLeft = sprite;
				garageLeft.sprite = null;
			}
			
			if (sprite.transform.name.IndexOf("2") != -1)
			{
				garageRight = sprite;
				garageRight.sprite = null;
			}
			
			if (sprite.transform.name.IndexOf("3") != -1)
			{
				bottom = sprite;
				bottom.sprite = null;
			}
		}

		// create centeredContainer
		centeredContainer = new GameObject();
		centeredContainer.name = "CenteredContainer";
		centeredContainer.transform.parent = transform;
		centeredContainer.transform.localPosition = Vector3.zero;
	}

	public virtual void SetTop(Sprite topSprite)
	{
		top.sprite = topSprite;
	}

	public virtual void SetBottom(Sprite bottomSprite)
	{
		bottom.sprite = bottomSprite;
	}

	public void SetGarage(Sprite garageSprite)
	{
		// Random.Range with ints excludes the upper bound, so this gives 0 or 1 with equal chance.
		SpriteRenderer selectedGarage = (Random.Range(0,2) == 0) ? garageRight : garageLeft;

		selectedGarage.sprite = garageSprite;

		// get the combined bounds of the 3 sprites
		Bounds totalBounds = selectedGarage.renderer.bounds;
		totalBounds.Encapsulate(top.renderer.bounds);
		totalBounds.Encapsulate(bottom.renderer.bounds);

		// Reparenting keeps world positions, so zeroing the container afterwards shifts the whole
		// house until its bottom centre lands on this object's origin.
		centeredContainer.transform.position = new Vector3(totalBounds.center.x, totalBounds.center.y - totalBounds.extents.y, totalBounds.center.z);

		// parent children to the centeredContainer
		top.transform.parent = centeredContainer.transform;
		bottom.transform.parent = centeredContainer.transform;
		garageLeft.transform.parent = centeredContainer.transform;
		garageRight.transform.parent = centeredContainer.transform;

		// reset local position of centeredContainer to zero
		centeredContainer.transform.localPosition = Vector3.zero;
	}

	public override void Disable()
	{
		top.sprite = null;
		top.transform.parent = transform;

		bottom.sprite = null;
		bottom.transform.parent = transform;

		garageLeft.sprite = null;
		garageLeft.transform.parent = transform;

		garageRight.sprite = null;
		garageRight.transform.parent = transform;
	}
}
