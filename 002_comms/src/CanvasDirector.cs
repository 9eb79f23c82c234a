/// <summary>
/// Marks a world as the home village, where building work goes on between battles.
/// </summary>
public class CanvasDirector : TileWorldComponent
{
}
