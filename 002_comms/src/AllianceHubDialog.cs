using UnityEngine;

/// <summary>
/// The menu of the player's alliance: its profile, its members' leaderboard and leaving.
/// </summary>
public class AllianceHubDialog : BaseDialog
{
	private const string PrefabId = "UI/AllianceHubDialog";

	public UILabel NameLabel;
	public EmblemSymbol Emblem;

	private Alliance alliance;

	public static AllianceHubDialog Show(Alliance alliance)
	{
		AllianceHubDialog dialog = RootUI.AddDialogPrefab<AllianceHubDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		if (dialog)
		{
			dialog.alliance = alliance;
		}
		return dialog;
	}

	protected override void Start()
	{
		base.Start();
		if (Dialog)
		{
			Dialog.Title = alliance.Name;
		}
		PopulateUtil.Populate(NameLabel, alliance.Name);
		if (Emblem)
		{
			Emblem.Setup(alliance);
		}
	}

	public void ProfileClicked()
	{
		AllianceProfileDialog.Show(alliance);
	}

	public void LeaderboardClicked()
	{
		AllianceProfileLeaderboardDialog.Show(alliance);
	}

	public void LeaveClicked()
	{
		RootUI.Instance.CloseAllDialogs();
		comms.LeaveAllianceCommand.StartDepartureSequence(false);
	}
}
