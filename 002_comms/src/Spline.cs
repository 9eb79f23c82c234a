/// <summary>
/// Easing curves over 0..1.
/// </summary>
public static class Spline
{
	/// <summary>
	/// Starts and ends slowly: 3t² - 2t³, t clamped to 0..1.
	/// </summary>
	public static float SmoothStep(float t)
	{
		t = t < 0f ? 0f : (t > 1f ? 1f : t);
		return t * t * (3f - 2f * t);
	}
}
