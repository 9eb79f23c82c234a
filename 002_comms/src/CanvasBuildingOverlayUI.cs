using System;

using UnityEngine;


/// <summary>
/// Canvas building overlay UI.
/// </summary>
public class CanvasBuildingOverlayUI : WorldTrackingUI
{
	protected WorldEditor editor = null;

	/// <summary>
	/// Without an editor the overlay destroys itself. With one, the overlay hides in edit mode, and
	/// presses on its first child collider are routed to OnPressAction.
	/// </summary>
	protected virtual void Start()
	{
		if (TrackingEntity != null)
		{
			editor = TrackingEntity.World.Editor;
			if (editor != null)
			{
				editor.EditModeChanged += HandleEditModeChanged;
				
				BoxCollider collider = this.GetComponentInChildren<BoxCollider>();
				if (collider)
				{
					var btnMessage = collider.gameObject.AddComponent<ButtonSymbolMessage>();
					btnMessage.OnPressAction = OnPressAction;
				}
			}
			else
			{
				UnityEngine.Object.Destroy(this.gameObject);
			}
		}
	}

	protected virtual void OnDestroy()
	{
		if (editor != null)
		{
			editor.EditModeChanged -= HandleEditModeChanged;
		}
	}

	protected virtual void HandleEditModeChanged(bool editMode)
	{
		// Within the case where OnDestroy hasn't been called and UI destroyed, but editor exists and callback triggered.
		if (this)
		{
			// Unity's overloaded bool check is false for a destroyed object, which guards against
			// a callback arriving after destruction.
			this.gameObject.SetActive(!editMode);
		}
	}

	protected virtual void OnPressAction(bool pressed) { }

}
