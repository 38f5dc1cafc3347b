/*
 * An asset that holds the list of InputAction bindings.
 */
using UnityEngine;

public class InputActionData : ScriptableObject
{
	public InputAction[] inputActions;
}
