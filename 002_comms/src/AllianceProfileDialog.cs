/*
 * Dialog for one alliance's profile, with an Info tab and a Members tab plus join, leave and
 * report actions. Show loads the prefab and sets the alliance and starting tab on the new dialog,
 * and Start reads them. When no alliance was set, Start falls back to the player's own alliance
 * and closes if there is none. Switching tabs fills either the info labels or the member list; the
 * list is loaded asynchronously and sorted by honor in a callback. Joining first checks that the
 * factions match, then asks for confirmation or requests the join directly.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class AllianceProfileDialog : BaseDialog {

    public enum AllianceProfileTab {
        Info,
        Members
    }

	/// <summary>
	/// Set only by Show. If it is still null at Start, the player's own alliance is used instead.
	/// </summary>
	public Alliance ShowingAlliance {
        get;
        private set;
    }

    /// <summary>
    /// Cast to an int tab index in Start, so the enum order must match the tab order in the tabbed
    /// UI.
    /// </summary>
    private AllianceProfileTab startingTab;
    [SerializeField] private SATabbedUI tabs;
    [SerializeField] private BooleanSwitcher ownAllianceSwitch;
    [SerializeField] private UILabel mottoLabel;
    [SerializeField] private UILabel memberCountLabel;
    [SerializeField] private UILabel openCloseLabel;
    [SerializeField] private UILabel warsWonLabel;
    [SerializeField] private UILabel warStreakLabel;
    [SerializeField] private UILabel warBestStreakLabel;
    [SerializeField] private EmblemSymbol flag;
    [SerializeField] private SAPooledUITable table;
    [SerializeField] private LeaderboardItem memberItemPrefab;
    [SerializeField] private GameObject offlineMembersList;
    [SerializeField] private GameObject loadingMembersList;
    [SerializeField] private ButtonSymbol joinButton;
    [SerializeField] private LabelSymbol reportButton;
    [SerializeField] private UILabel nameLabel;
    [SerializeField] private ResourceAmountSymbol allianceHonor;
    [SerializeField] private FactionSpecificComponent faction;
    [SerializeField] private UISprite leagueSprite;
    [SerializeField] private UILabel loadingText;

    protected override void Start() {
        base.Start();

        if(ShowingAlliance == null) {
            Session.Instance.InitUserProfile();
            ShowingAlliance = Session.Instance.MyAlliance;
        }

        // Closing and returning here keeps every later step from dereferencing a null alliance.
        if(ShowingAlliance == null) {
            Close();
            return;
        }

        // The league sprite is hidden when the alliance has no Info or its league config is
        // missing.
        if(leagueSprite != null) {
            bool hasLeagueSprite = false;
            if(ShowingAlliance != null && ShowingAlliance.Info != null) {
                LeagueLevelConfig leagueLevelConfig = ShowingAlliance.Info.GetLeagueLevelConfig();
                if(leagueLevelConfig != null) {
                    ResourceLoader.Instance.LoadInto(leagueSprite, leagueLevelConfig.icon, true, null);
                    hasLeagueSprite = true;
                }
            }
            if(!hasLeagueSprite) {
                leagueSprite.gameObject.SetActive(false);
            }
        }

        if(Dialog) {
            Dialog.Title = ShowingAlliance.Name;
        }

		if(nameLabel != null) {
			nameLabel.text = ShowingAlliance.Name;
        }

        // The handler is attached before the starting tab is selected, so a TabChanged raised by
        // that selection fills the tab.
        if(tabs != null) {
            tabs.TabChanged += HandleTabChanged;
            tabs.SetActiveTab((int) startingTab);
        }

		if(joinButton != null) {
			joinButton.Enabled = AllianceUtils.AreAlliancesUnlocked();
		}

        if(allianceHonor != null) {
            allianceHonor.gameObject.SetActive(false);
            // The honor display stays hidden until the member load finishes. The callback checks
            // this because the dialog may have been destroyed by then, and a destroyed Unity
            // object tests false.
            ShowingAlliance.Members.Load(delegate {
                if(this) {
                    allianceHonor.gameObject.SetActive(true);
                    allianceHonor.Set(ResourceType.HONOR, ShowingAlliance.Members.GetTotalHonor(), false);
                }
            }, null, 600);
        }

        if(faction != null) {
            faction.SetForFaction(FactionUtils.ResolveFaction(ShowingAlliance.GetFactionConfig()));
        }

        // The report button appears only when the shown alliance is not the same object as the
        // player's own alliance.
        GameObjectUtils.SetActiveIfExists(reportButton, ShowingAlliance != Session.Instance.MyAlliance);

		loadingText.text = Lang.Tran("key-loading");
    }

    private void HandleTabChanged(int index) {
        // Index 0 is the Info tab; any other index shows members.
        if(index == 0) {
            PopulateInfo();
        } else {
            PopulateMembers();
        }
    }

    private void PopulateInfo() {
        Alliance myAlliance = Session.Instance.MyAlliance;
        // Here ownership is decided by comparing Ids, not object references.
        bool isOwnAlliance = myAlliance != null && ShowingAlliance.Id == myAlliance.Id;
        AllianceInfo info = ShowingAlliance.Info;
        if(mottoLabel) {
			mottoLabel.localisationExempt = true;
			// An empty or null motto is replaced by a translated placeholder.
			mottoLabel.text = string.IsNullOrEmpty(info.Motto) ? Lang.Tran("alliance-no-description", "There is no alliance description") : info.Motto;
        }
        PopulateUtil.Populate(openCloseLabel, info.GetOpenCloseString());
        PopulateUtil.Populate(reportButton.GetLabel(1), ShowingAlliance.Name);
		UpdateMemberCount();
        PopulateUtil.Populate(warsWonLabel, info.WarsWon);
        PopulateUtil.Populate(warStreakLabel, info.WarStreak);
        PopulateUtil.Populate(warBestStreakLabel, info.WarBestStreak);
        if(flag) {
            flag.Setup(ShowingAlliance);
        }
        ownAllianceSwitch.SetSwitch(isOwnAlliance);
    }

    private void PopulateMembers() {
		UpdateMemberCount();
        GameObjectUtils.SetActiveIfExists(offlineMembersList, false);
        GameObjectUtils.SetActiveIfExists(loadingMembersList, true);
        // The loading panel stays visible until one of the two callbacks hides it.
        ShowingAlliance.Members.Load(onMembersLoaded, onMembersLoadOffline, ShowingAlliance != Session.Instance.MyAlliance ? 10 : -1);
    }

    private void onMembersLoaded() {
        // The load can finish after the dialog is destroyed; returning early avoids touching
        // destroyed UI.
        if(!this) {
            return;
        }

        GameObjectUtils.SetActiveIfExists(loadingMembersList, false);
        SortMembersByScore();
        // The count is refreshed again because the loaded member list can now replace the Info
        // fallback.
        UpdateMemberCount();
    }

    private void UpdateMemberCount() {
        // While Members is empty, such as before loading, this falls back to Info.MemberCount.
        // Example: Members 0, Info 12, max 20 shows "Alliance Members: 12/20". If both counts are
        // zero, the label is cleared.
        int memberCount = ShowingAlliance.Members.Count <= 0 ? ShowingAlliance.Info.MemberCount : ShowingAlliance.Members.Count;
        if(memberCount > 0) {
            PopulateUtil.Populate(memberCountLabel, Lang.Tran("alliance-members-count-total", new Dictionary<string, string> { { "count", memberCount.ToString() }, { "total", ShowingAlliance.Members.GetMaxMemberCount().ToString() } }, "Alliance Members: [count]/[total]"));
        } else {
			PopulateUtil.Populate(memberCountLabel, string.Empty);
		}
    }

    /// <summary>
    /// Table callback: takes a pooled LeaderboardItem and fills it with the member and its row
    /// index.
    /// </summary>
    private GameObject PopulateTableCell(SAPooledUITable table, AllianceMember member, int cellIndex)
	{
		LeaderboardItem item = table.GetPooledInstance<LeaderboardItem>(memberItemPrefab);
		item.Populate(member, cellIndex);
		return item.gameObject;
	}

    private void onMembersLoadOffline() {
        if(!this) {
            return;
        }
        GameObjectUtils.SetActiveIfExists(loadingMembersList, false);
        GameObjectUtils.SetActiveIfExists(offlineMembersList, true);
    }

	public void JoinClicked() {
		FactionConfig targetFaction = ShowingAlliance.GetFactionConfig();
		// The faction check is skipped when either faction config is null. A mismatch shows a
		// message and stops the join.
		if(targetFaction is object) {
			FactionConfig myFaction = Session.Instance.Profile.GetFactionConfig();
			if(myFaction is object && myFaction.id != targetFaction.id) {
				BasicDialog.Show(Lang.Tran("join-alliance-wrong-faction", new Dictionary<string,string>{{"myFaction", Lang.Tran(myFaction.name)},{"otherFaction", Lang.Tran(targetFaction.name)}}, "You can not join a [otherFaction] alliance. You must join a [myFaction] alliance."));
				return;
			}
		}

        var replacements = new Dictionary<string, string> { { "alliance", ShowingAlliance.Name } };
        BasicDialog.DialogData dialogData = new BasicDialog.DialogData("title-headline-1") {
            Title = Lang.Tran("joinalliance-title", "New Kingdom!"),
            Headline = Lang.Tran("joinalliance-title-headline", "Are you sure?"),
            Buttons = new Dictionary<string, System.Action>() {
                { Lang.Tran("joinalliance-confirm-yes", replacements, "Yes"), JoinConfirmed },
                { Lang.Tran("joinalliance-confirm-no", replacements, "No"), null }
            }
        };
        // There are three paths: confirm leaving a current alliance, confirm joining an OPEN
        // alliance, or, for any other type with no current alliance, request the join without
        // confirmation.
        if(Session.Instance.MyAlliance != null) {
            replacements["currentAlliance"] = Session.Instance.MyAlliance.Name;
            dialogData.Body = Lang.Tran("joinalliance-existing-confirm", replacements, "Do you really want to leave [currentAlliance] to join [alliance]?");
            BasicDialog.Show(dialogData);
        } else if(ShowingAlliance.Info.Type == AllianceTO.AllianceType.OPEN) {
            dialogData.Body = Lang.Tran("joinalliance-confirm", replacements, "Do you really want to join [alliance]?");
            BasicDialog.Show(dialogData);
        } else {
            JoinConfirmed();
        }
	}

    private void JoinConfirmed() {
        // All dialogs, including this one, are closed before the join request starts.
        RootUI.Instance.CloseAllDialogs();
        comms.RequestJoinAllianceCommand.StartCoroutine(ShowingAlliance);
    }

	public void SortMembersByScore() {
		// Copying AllMembers into a new list lets sorting leave the source collection's order
		// untouched.
		List<AllianceMember> sorted = new List<AllianceMember>(ShowingAlliance.Members.AllMembers);
		sorted.Sort(
			delegate(AllianceMember a, AllianceMember b) {
				// Sorts by honor descending, with ties broken by Clide in ordinal ascending order.
				// Example: honors 50 and 80 give b − a = 30 for a = 50, so 80 sorts first.
				return b.Honor == a.Honor ? string.Compare(a.Clide, b.Clide, System.StringComparison.Ordinal) : b.Honor - a.Honor;
			}
		);
		table.Populate(PopulateTableCell, sorted);
	}

    public void LeaveClicked() {
        // Does nothing when the player has no alliance.
        if(Session.Instance.MyAlliance == null) {
            return;
        }
		var dialogData = new BasicDialog.DialogData("title-headline-1") {
			Title = Lang.Tran("leavealliance-confirm-title", "Leave Alliance"),
			Headline = Lang.Tran("leavealliance-confirm-headline", "Are you sure?"),
			Buttons = new Dictionary<string, System.Action>() {
				{ Lang.Tran("leavealliance-confirm-yes", "Yes"), LeaveConfirmed },
				{ Lang.Tran("leavealliance-confirm-no", "No"), null }
			},
			Body = Lang.Tran("leavealliance-confirm", new Dictionary<string, string> { { "alliance", ShowingAlliance.Name } }, "Do you really want to leave [alliance]?")
		};
		BasicDialog.Show(dialogData);
    }

    private void LeaveConfirmed() {
        // All dialogs, including this one, are closed before the departure sequence starts.
        RootUI.Instance.CloseAllDialogs();
		comms.LeaveAllianceCommand.StartDepartureSequence(false);
    }

    public void VisitClicked(){
    }

    public void ReportClicked() {
        // When reporting is unsupported, the click does nothing.
        if(ReportDialog.Supported()) {
            ReportDialog.Show(ReportDialog.ReportType.Alliance, ShowingAlliance.Id, null);
        }
    }

    /// <summary>
    /// Returns null if the prefab resource fails to load, and may return null if adding the dialog
    /// fails. The Info tab is always the starting tab.
    /// </summary>
    public static AllianceProfileDialog Show(Alliance alliance) {
		Object allianceProfileDialogRes = ResourceLoader.Instance.Load(Config.UIConfig.allianceProfileDialog);
		if(allianceProfileDialogRes != null) {
			AllianceProfileDialog dialog = RootUI.AddDialogPrefab<AllianceProfileDialog>(allianceProfileDialogRes);
			if(dialog != null) {
				dialog.ShowingAlliance = alliance;
                dialog.startingTab = AllianceProfileTab.Info;
			}
			return dialog;
		}
		return null;
	}
}
