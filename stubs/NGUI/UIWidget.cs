// Stand-in for NGUI's UIWidget: a user-interface element with a size in pixels and anchors to its sides.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();

	public int width
	{
		set { }
	}

	public int height
	{
		set { }
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}
