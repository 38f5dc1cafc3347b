/// <summary>
/// Per-kind obstacle settings: template, types, speed scale, start height, order and an Init step.
/// </summary>
public interface IObstacleConfig
{
	IPlayerObstacle Template { get; }
	ObstacleType MainType { get; }
	ObstacleSubType SubType { get; }
	float SpeedScale { get; }
	float StartY { get; }
	int Order { get; }

	void Init();
}
