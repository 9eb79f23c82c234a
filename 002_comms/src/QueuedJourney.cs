/// <summary>
/// a structure that contains the destination of a journey, and whether it was
/// an aimless move or not.
/// </summary>
public class QueuedJourney {

	/// <summary>
	/// destination of this journey
	/// </summary>
	public UnityEngine.Vector2 Destination;

	/// <summary>
	/// was this an aimless move from an agent class attack move?
	/// </summary>
	public bool IsAimless;

	/// <summary>
	/// create a QueuedJourney by destination and aimlessness.
	/// </summary>
	public QueuedJourney(float x, float y, bool aimless) {
		this.Destination = new UnityEngine.Vector2(x, y);
		// The destination is stored as a new Vector2, so later changes to x or y do not affect it.
		this.IsAimless = aimless;
	}

}
