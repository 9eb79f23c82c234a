using UnityEngine;

/// <summary>
/// The root of the NGUI interface: what the pointer is over.
/// </summary>
public class SARootUI : MonoBehaviour
{
	/// <summary>
	/// True while the pointer or touch is over a UI object.
	/// </summary>
	public static bool IsTouchHittingUI()
	{
		return UICamera.hoveredObject != null;
	}
}
