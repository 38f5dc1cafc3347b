/// <summary>
/// The four broad obstacle kinds; ObstacleSubType splits them further.
/// </summary>
public enum ObstacleType
{
	GROUND,
	AIR,
	BOUNCE,
	VERTICAL
}
