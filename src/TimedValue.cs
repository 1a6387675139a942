/*
 * Holds a duration and an optional condition delegate, which stays null unless assigned.
 */
using System;

sealed class TimedValue
{
	public Func<bool> Condition;
	private float duration;

	public TimedValue(float duration)
	{
		this.SetDuration(duration);
	}

	public float GetDuration()
	{
		return this.duration;
	}

	public void SetDuration(float value)
	{
		this.duration = value;
	}

	internal static TimedValue CreateDefault()
	{
		// The default duration is 1.
		return new TimedValue(1f);
	}
}
