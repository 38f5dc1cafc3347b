// Stand-in for NGUI's UIInput: an input field; value holds the text typed into it.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	[SerializeField] private string m_value = string.Empty;

	public string value
	{
		get { return m_value; }
		set { m_value = value ?? string.Empty; }
	}
}
