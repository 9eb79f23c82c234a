/// <summary>
/// Kinds of scene transition; Default comes first and so is zero.
/// </summary>
public enum TransitionType
{
	Default,
	Wolf,
	QuickLoad,
	Battle,
	UiScene,
	WorldSceneOutside
}
