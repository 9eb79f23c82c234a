using UnityEngine;

/// <summary>
/// An interface piece over the world that is hidden (its panel faded out) while a dialog is open.
/// </summary>
public class HideOnDialog : MonoBehaviour
{
	public bool Hidden
	{
		get { return RootUI.Exists && RootUI.Instance.GetCurrentDialog() != null; }
	}

	private bool wasHidden;

	void LateUpdate()
	{
		bool hidden = Hidden;
		if (hidden != wasHidden)
		{
			wasHidden = hidden;
			ApplyHidden(gameObject);
		}
	}

	/// <summary>
	/// The piece's panel is shown only when neither a dialog nor its channel hides it.
	/// </summary>
	public static void ApplyHidden(GameObject go)
	{
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel == null)
		{
			return;
		}
		HideOnDialog onDialog = go.GetComponent<HideOnDialog>();
		ChannelHidden onChannel = go.GetComponent<ChannelHidden>();
		bool hidden = (onDialog != null && onDialog.Hidden) || (onChannel != null && onChannel.Hidden);
		panel.alpha = hidden ? 0f : 1f;
	}
}
