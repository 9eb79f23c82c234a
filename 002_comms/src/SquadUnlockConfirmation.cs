using UnityEngine;

/// <summary>
/// The notice the squad screen shows when the player has earned a new squad slot: how many squads
/// there are now.
/// </summary>
public class SquadUnlockConfirmation : MonoBehaviour
{
	[SerializeField] private UILabel message;
	[SerializeField] private ButtonSymbol okButton;

	void Awake()
	{
		if (okButton)
		{
			okButton.ResetOnClick(b => gameObject.SetActive(false));
		}
	}

	public void Refresh()
	{
		int count = Session.HasProfile ? Session.Instance.Profile.Squads.GetSquadCount() : 0;
		PopulateUtil.Populate(message, Lang.Tran("squad-unlocked", "Count", count.ToString()));
	}
}
