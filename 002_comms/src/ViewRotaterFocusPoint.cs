using UnityEngine;

/// <summary>
/// Marks the point of a model a view rotater turns around and looks at.
/// </summary>
public class ViewRotaterFocusPoint : MonoBehaviour
{
	/// <summary>
	/// The object looked at; this one unless another is set.
	/// </summary>
	[SerializeField] private GameObject focus;

	public GameObject Focus
	{
		get { return focus ? focus : gameObject; }
	}
}
