/// <summary>
/// Represents an object that can be interacted with in some manner.
/// Expand this to include touches, presses etc.
/// </summary>
public interface EntityInteractable
{
	/// <summary>
	/// Returns true when a press on the canvas view hit this entity.
	/// </summary>
	bool PressedOnCanvasView();
}
