using UnityEngine;

/// <summary>
/// The chat side bar over the HUD, holding the SideBarContent. At most one is open: Current,
/// until it closes.
/// </summary>
public class SideBar : SABaseDialog
{
	public static SideBar Current { get; private set; }

	[SerializeField]
	private SideBarContent content;

	private void Awake()
	{
		Current = this;
	}

	private void OnDestroy()
	{
		if (Current == this)
		{
			Current = null;
		}
	}

	public override void DialogShown()
	{
		content.SetInteractable(true);
		content.Show();
	}

	public override void Close()
	{
		if (Current == this)
		{
			Current = null;
		}
		base.Close();
	}

	/// <summary>
	/// Closes the open side bar, if any (when leaving for a world that has none).
	/// </summary>
	public static void Remove()
	{
		if (Current != null)
		{
			Current.Close();
		}
	}
}
