/// <summary>
/// Sound choices for a button press, with None as the default value.
/// </summary>
public enum WolfButtonSound
{
	None,
	Normal,
	Cancel,
	Confirm,
	Battle
}
