// Stand-in for NGUI's UIRoot: the root object of the user interface (the scripts keep a reference to its transform).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
