/*
 * UI that places itself relative to an anchor Transform.
 */
using UnityEngine;

public interface IGameUI
{
	void PositionFromAnchor(Transform anchor);
}
