// Stand-in for NGUI's UIWidget: a user-interface element with a size in pixels and anchors to its sides.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	// an anchor of one side: the offset in pixels from the point it is anchored to
	[Serializable]
	public class AnchorPoint
	{
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();

	[SerializeField] private int m_width = 100;
	[SerializeField] private int m_height = 100;

	public int width
	{
		get { return m_width; }
		set { m_width = Math.Max(0, value); }
	}

	public int height
	{
		get { return m_height; }
		set { m_height = Math.Max(0, value); }
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}
