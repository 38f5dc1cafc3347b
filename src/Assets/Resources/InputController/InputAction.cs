/*
 * Binds one ActionCode to keys and an optional named axis, and answers per-frame queries through
 * Unity's Input. The key queries answer only for this entry's own action and are true when any
 * listed key matches. IsTriggeredByAxis keeps the last sampled axis value to find the frame the
 * threshold is crossed.
 */
using System;
using UnityEngine;

[Serializable]
public class InputAction
{
	public ActionCode action;
	public KeyCode[] keys;
	public string axis;
	/// <summary>
	/// Multiplies the raw axis, so -1 makes a push toward the negative side count toward the
	/// threshold.
	/// </summary>
	public float axisDirection = 1f;
	public float axisThreshold = 0.5f;

	/// <summary>
	/// Starts at -1 so the first call always samples. m_previousAxisValue starts at 0.
	/// </summary>
	private int m_axisSampleFrame = -1;
	private float m_previousAxisValue;
	private bool m_axisTriggered;

	#region Keys

	public bool GetActionKey(ActionCode actionCode)
	{
		if (actionCode != action || keys == null)
			return false;

		for (int i = 0; i < keys.Length; i++)
		{
			if (Input.GetKey(keys[i]))
				return true;
		}
		return false;
	}

	public bool GetActionKeyDown(ActionCode actionCode)
	{
		if (actionCode != action || keys == null)
			return false;

		for (int i = 0; i < keys.Length; i++)
		{
			if (Input.GetKeyDown(keys[i]))
				return true;
		}
		return false;
	}

	public bool GetActionKeyUp(ActionCode actionCode)
	{
		if (actionCode != action || keys == null)
			return false;

		for (int i = 0; i < keys.Length; i++)
		{
			if (Input.GetKeyUp(keys[i]))
				return true;
		}
		return false;
	}

	#endregion

	#region Axis

	public float GetActionAxis(ActionCode actionCode)
	{
		if (actionCode != action || string.IsNullOrEmpty(axis))
			return 0f;

		return Input.GetAxis(axis);
	}

	// True on the frame the axis first passes the threshold in this action's direction.
	// Sampled once a frame, so every caller in the same frame gets the same answer.
	public bool IsTriggeredByAxis()
	{
		if (string.IsNullOrEmpty(axis))
			return false;

		if (m_axisSampleFrame != Time.frameCount)
		{
			m_axisSampleFrame = Time.frameCount;

			float axisValue = Input.GetAxis(axis) * axisDirection;
			// With threshold 0.5, a previous value of 0.2 and a current value of 0.7 give true.
			// The next frame at 0.7 gives false. The previous value changes only on frames when
			// this is called.
			m_axisTriggered = axisValue >= axisThreshold && m_previousAxisValue < axisThreshold;
			m_previousAxisValue = axisValue;
		}

		return m_axisTriggered;
	}

	#endregion
}
