// Stand-in for NGUI's UIButton: a button widget's object (the game's FireUIObject on the same object handles its presses).
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
