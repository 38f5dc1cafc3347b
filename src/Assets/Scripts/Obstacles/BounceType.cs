/// <summary>
/// The two bounce directions, up and down.
/// </summary>
public enum BounceType
{
	Up,
	Down
}
