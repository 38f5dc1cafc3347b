// Stand-in for NGUI's UITexture: a widget that shows a texture, through the part of it given by uvRect.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] private Rect m_uvRect = new Rect(0f, 0f, 1f, 1f);

	public Rect uvRect
	{
		get { return m_uvRect; }
		set { m_uvRect = value; }
	}
}
