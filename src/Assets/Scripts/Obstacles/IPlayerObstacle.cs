/*
 * A scrolling obstacle's kind, preview, start height and order, plus a callback its owner sets to
 * hear when it is disabled.
 */
using UnityEngine;
using System;

public interface IPlayerObstacle : IScrollingObject {
	Action<IPlayerObstacle> ObstacleDisabledCallback { get; set; }
	Sprite Preview { get; }
	ObstacleType Type { get; }
	ObstacleSubType SubType { get; }
	float StartY { get; }
	int Order { get; set; }
	string ObstacleSequenceAssetName { get; set; }
}
