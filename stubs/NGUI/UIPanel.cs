// Stand-in for NGUI's UIPanel: a panel that groups widgets (the scripts show, hide and scale its object).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
