using UnityEngine;

/// <summary>
/// Keeps an animator's state while its model is put aside, and gives it back when the model is
/// used again.
/// </summary>
public class AnimatorStateSaver : MonoBehaviour
{
	private bool inUse = true;
	private float speed = 1f;

	public void SetInUse(bool use)
	{
		if (use == inUse)
		{
			return;
		}
		inUse = use;
		Animator animator = GetComponent<Animator>();
		if (animator == null)
		{
			return;
		}
		if (use)
		{
			animator.speed = speed;
		}
		else
		{
			speed = animator.speed;
			animator.speed = 0f;
		}
	}
}
