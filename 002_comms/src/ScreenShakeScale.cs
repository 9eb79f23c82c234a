/// <summary>
/// How hard the camera shakes.
/// </summary>
public enum ScreenShakeScale
{
	Small,
	Medium,
	Large
}
