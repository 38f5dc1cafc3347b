/// <summary>
/// Names the player actions that InputAction entries bind keys and an axis to.
/// </summary>
public enum ActionCode {
	JUMP,
	SELECT,
	NEXT,
	PREVIOUS,
	BACK
}
