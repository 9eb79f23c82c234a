/// <summary>
/// States of a fade cycle, in order from faded out to fading out.
/// </summary>
public enum TranstionState
{
	FadedOut,
	FadingIn,
	FadedIn,
	FadingOut
}
