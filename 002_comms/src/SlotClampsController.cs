using UnityEngine;

/// <summary>
/// The clamps that close over a troop slot holding a troop and open on an empty one.
/// </summary>
public class SlotClampsController : MonoBehaviour
{
	[SerializeField] private GameObject closedClamps;
	[SerializeField] private GameObject openClamps;
	[SerializeField] private Animator animator;

	public bool Closed { get; private set; }

	public void SetClamps(bool closed, bool animate)
	{
		Closed = closed;
		GameObjectUtils.SetActiveIfExists(closedClamps, closed);
		GameObjectUtils.SetActiveIfExists(openClamps, !closed);
		if (animate && animator)
		{
			animator.SetBool("closed", closed);
		}
	}
}
