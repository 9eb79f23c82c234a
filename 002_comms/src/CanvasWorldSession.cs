/// <summary>
/// Session of the home village; there is no battle to show or record.
/// </summary>
public class CanvasWorldSession : WorldSessionTyped<CanvasWorldSetup>
{
	public CanvasWorldSession() {}
}
