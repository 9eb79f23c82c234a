// Stand-in for NGUI's UICamera: the object under the pointer, the last touched point, and sending
// input events (OnClick, OnPress, OnDrag...) to an object's components.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;
	public static Vector3 lastWorldPosition = Vector3.zero;

	/// <summary>
	/// Calls funcName on every component of go that has it, as NGUI does for input: Notify(button, "OnClick", null)
	/// clicks it.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}
}
