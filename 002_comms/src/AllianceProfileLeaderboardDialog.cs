/*
 * Dialog listing an alliance's members ranked by honor, defaulting to the player's own alliance
 * when opened without one. Start begins the member load and shows a loading panel until the loaded
 * or offline callback replaces it. Each row is wired to a click handler that can offer to kick the
 * clicked member.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.model;

public class AllianceProfileLeaderboardDialog : BaseDialog {

	public Alliance ShowingAlliance {
        get;
        private set;
    }

    [SerializeField] private SAPooledUITable table;
    [SerializeField] private LeaderboardItem memberItemPrefab;
    [SerializeField] private GameObject offlineMembersList;
    [SerializeField] private GameObject loadingMembersList;
    [SerializeField] private UILabel loadingLabel;

    protected override void Start() {
        base.Start();

        // Falls back to the player's own alliance; if there is still none, the dialog closes
        // before anything uses the alliance.
        if(ShowingAlliance == null) {
            Session.Instance.InitUserProfile();
            ShowingAlliance = Session.Instance.MyAlliance;
        }

        if(ShowingAlliance == null) {
            Close();
            return;
        }

        if(Dialog) {
            Dialog.Title = ShowingAlliance.Name;
        }

        PopulateMembers();

		loadingLabel.text = Lang.Tran("key-loading");
    }

    private void PopulateMembers() {
        GameObjectUtils.SetActiveIfExists(offlineMembersList, false);
        GameObjectUtils.SetActiveIfExists(loadingMembersList, true);
        ShowingAlliance.Members.Load(onMembersLoaded, onMembersLoadOffline, ShowingAlliance != Session.Instance.MyAlliance ? 10 : -1);
    }

    private void onMembersLoaded() {
        // The load can finish after the dialog is destroyed; a destroyed Unity object tests false,
        // so nothing is touched.
        if(!this) {
            return;
        }

        GameObjectUtils.SetActiveIfExists(loadingMembersList, false);
        SortMembersByScore();
    }

    private GameObject PopulateTableCell(SAPooledUITable table, AllianceMember member, int cellIndex)
	{
		LeaderboardItem item = table.GetPooledInstance<LeaderboardItem>(memberItemPrefab);
		item.Populate(member, cellIndex);
		// Pooled items are reused across repopulations; removing the handler before adding it
		// keeps exactly one subscription per item.
		item.Clicked -= MemberClicked;
		item.Clicked += MemberClicked;
		return item.gameObject;
	}

	/// <summary>
	/// In the player's own alliance, a member holding a role the player's role may change can be
	/// kicked from their row.
	/// </summary>
	private void MemberClicked(LeaderboardItem item) {
		AllianceMember me = Session.Instance.Profile.AllianceMembership;
		AllianceMember member = item.allianceMember;
		// The player's own row is excluded by matching Clide. Own-alliance membership is decided
		// by object reference, not by Id.
		if(ShowingAlliance == Session.Instance.MyAlliance && me != null && member != null && member.Clide != me.Clide
			&& System.Array.IndexOf(AllianceUtils.GetChangableRolesBy(me.Role), member.Role) >= 0) {
			comms.KickAllianceMemberCommand.KickWithConfirmation(member);
		}
	}

    private void onMembersLoadOffline() {
        if(!this) {
            return;
        }
        GameObjectUtils.SetActiveIfExists(loadingMembersList, false);
        GameObjectUtils.SetActiveIfExists(offlineMembersList, true);
    }

	public void SortMembersByScore() {
		// Copies the members so sorting does not reorder the source collection. Ranks by honor
		// descending, with ties broken by Clide in ordinal order.
		List<AllianceMember> sorted = new List<AllianceMember>(ShowingAlliance.Members.AllMembers);
		sorted.Sort(
			delegate(AllianceMember a, AllianceMember b) {
				return b.Honor == a.Honor ? string.Compare(a.Clide, b.Clide, System.StringComparison.Ordinal) : b.Honor - a.Honor;
			}
		);
		table.Populate(PopulateTableCell, sorted);
	}

    public static AllianceProfileLeaderboardDialog Show(Alliance alliance) {
		// Tries the Shared UI config first and falls back to the SharedBaked one when that load
		// returns null. Returns null if neither loads.
		Object allianceLeaderboardDialogRes = ResourceLoader.Instance.Load(Config.Shared.uiConfig.allianceLeaderboardDialog);
		if(allianceLeaderboardDialogRes == null) {
			allianceLeaderboardDialogRes = ResourceLoader.Instance.Load(Config.SharedBaked.uiConfig.allianceLeaderboardDialog);
		}
		
		if(allianceLeaderboardDialogRes != null) {
			AllianceProfileLeaderboardDialog dialog = RootUI.AddDialogPrefab<AllianceProfileLeaderboardDialog>(allianceLeaderboardDialogRes);
			if(dialog != null) {
				dialog.ShowingAlliance = alliance;
			}
			return dialog;
		}
		return null;
	}
}
