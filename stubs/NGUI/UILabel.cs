// Stand-in for NGUI's UILabel: a widget that shows a text.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] private string m_text = string.Empty;

	public string text
	{
		get { return m_text; }
		set { m_text = value ?? string.Empty; }
	}
}
