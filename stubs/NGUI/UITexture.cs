// Stand-in for NGUI's UITexture: a widget that shows a texture, through the part of it given by uvRect.
using UnityEngine;

public class UITexture : UIWidget
{
	public Rect uvRect
	{
		set { }
	}
}
