using System;
using UnityEngine;

/// <summary>
/// Hands the NGUI click and press events of its object (a collider with no button of its own) to
/// the actions set on it.
/// </summary>
public class ButtonSymbolMessage : MonoBehaviour
{
	public Action OnClickAction;
	public Action<bool> OnPressAction;

	void OnClick()
	{
		if (OnClickAction != null)
		{
			OnClickAction();
		}
	}

	void OnPress(bool pressed)
	{
		if (OnPressAction != null)
		{
			OnPressAction(pressed);
		}
	}
}
