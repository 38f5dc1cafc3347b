/// <summary>
/// Three obstacle difficulty levels, easiest first.
/// </summary>
public enum ObstacleDifficulty
{
	EASY,
	MEDIUM,
	HARD
}
