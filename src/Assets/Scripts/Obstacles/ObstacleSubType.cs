// One value per obstacle prefab kind: the keys of the obstacle generator's pools
public enum ObstacleSubType
{
	GROUND,
	BOUNCE,
	VERTICAL_FIRE,
	VERTICAL_FISH,
	VERTICAL_DANCER,
	AIR,
	AIR_BEE,
	AIR_CRAYON,
	EXTRA_LIFE
}
