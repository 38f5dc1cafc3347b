/// <summary>
/// The directions a screen can slide out to.
/// </summary>
public enum TransitionOutType
{
	OUT_TO_RIGHT,
	OUT_TO_LEFT,
	OUT_TO_TOP,
	OUT_TO_BOTTOM
}
