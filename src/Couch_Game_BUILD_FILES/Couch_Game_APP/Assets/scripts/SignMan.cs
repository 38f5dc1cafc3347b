using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Only holds a sign reference. Start and Update do nothing.
/// </summary>
public class SignMan : MonoBehaviour
{
	public GameObject sign;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
