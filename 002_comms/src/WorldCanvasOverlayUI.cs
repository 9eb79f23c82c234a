/// <summary>
/// An overlay over a building of the home village (progress, construction, the space bridge).
/// </summary>
public class WorldCanvasOverlayUI : CanvasBuildingOverlayUI
{
}
