/// <summary>
/// The directions a screen can slide in from.
/// </summary>
public enum TransitionInType
{
	IN_FROM_RIGHT,
	IN_FROM_LEFT,
	IN_FROM_TOP,
	IN_FROM_BOTTOM
}
