using UnityEngine;
using System;

public interface IScrollingObject
{
	Action<IScrollingObject> ObjectDisabledCallback { get; set; }
	Transform ObjectTransform { get; }
	bool IsActive { get; }
	float SpeedScale { get; }
	float NormPathDistance { get; }

	void Init();
	void Enable();
	void Disable();
}
