using System;

public static class ApeMath
{
	/// <summary>
	/// Rounds through double, so the result is the same on every platform.
	/// </summary>
	public static float Round(float value, int digits)
	{
		return (float)Math.Round((double)value, digits, MidpointRounding.AwayFromZero);
	}
}
