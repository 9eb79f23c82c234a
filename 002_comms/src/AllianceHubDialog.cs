using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The menu of the player's alliance: its profile, its members' leaderboard, the rankings, its
/// projects, its war, the roles the player may give, and leaving.
/// </summary>
public class AllianceHubDialog : BaseDialog
{
	private const string PrefabId = "UI/AllianceHubDialog";

	public UILabel NameLabel;
	public EmblemSymbol Emblem;
	public SAPooledUITable RoleTable;
	public RoleItem RoleItemPrefab;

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
		if (RoleTable && RoleItemPrefab)
		{
			RoleTable.Populate(RoleItemPrefab, GivableRoles(), (item, role) => item.Populate(role));
		}
	}

	/// <summary>
	/// The roles the player's role may change, shown in the alliance, and the creator's own role,
	/// which its holder may hand on.
	/// </summary>
	private List<AllianceRole> GivableRoles()
	{
		AllianceMember me = Session.Instance.Profile.AllianceMembership;
		AllianceRole mine = me == null ? null : me.Role;
		List<AllianceRole> roles = new List<AllianceRole>();
		if (mine != null && mine == AllianceUtils.GetCreatorRole())
		{
			roles.Add(mine);
		}
		roles.AddRange(Array.FindAll(AllianceUtils.GetChangableRolesBy(mine), role => AllianceUtils.ShouldShowRole(role, alliance)));
		return roles;
	}

	public void ProfileClicked()
	{
		AllianceProfileDialog.Show(alliance);
	}

	public void LeaderboardClicked()
	{
		AllianceProfileLeaderboardDialog.Show(alliance);
	}

	/// <summary>
	/// The dashboard: where the player stands on each board, and the boards to open in full.
	/// </summary>
	public void RankingsClicked()
	{
		new comms.GetLeaderboardDashboardCommand().Execute(resp =>
		{
			List<string> lines = new List<string>();
			foreach (LeaderboardDataTO board in resp.leaderboardDashboard.leaderboards)
			{
				lines.Add(BoardTitle(board.type) + ": " + (board.myPosition > 0 ? "#" + board.myPosition : "-"));
			}
			BasicDialog.Show(new BasicDialog.DialogData("title-headline-1")
			{
				Title = Lang.Tran("leaderboards-title", "Leaderboards"),
				Body = string.Join("\n", lines.ToArray()),
				Buttons = new Dictionary<string, Action>
				{
					{ BoardTitle(LeaderboardType.Players), () => SingleLeaderboardDialog.Show().Setup(LeaderboardType.Players) },
					{ BoardTitle(LeaderboardType.Alliances), () => SingleLeaderboardDialog.Show().Setup(LeaderboardType.Alliances) }
				}
			});
		}, OfflineUtils.ShowOfflineDialog);
	}

	private static string BoardTitle(LeaderboardType type)
	{
		LeaderboardDashboardConfig config = Config.Shared.leaderboardConfig == null ? null : Array.Find(Config.Shared.leaderboardConfig.leaderboards, b => b.type == type);
		return config == null ? type.ToString() : Lang.Tran(config.title);
	}

	/// <summary>
	/// The alliance's projects as the server has them, each with what it still needs; a project
	/// is given what it needs, or all the player has of it.
	/// </summary>
	public void ProjectsClicked()
	{
		comms.GetAllianceProjectsCommand.Request(alliance, resp =>
		{
			List<string> lines = new List<string>();
			Dictionary<string, Action> buttons = new Dictionary<string, Action>();
			foreach (AllianceProjectTemplate template in Config.Shared.allianceProjects)
			{
				AllianceProjectStatus status = alliance.Projects.FindOrCreateStateByTemplateId(template.id);
				int required = template.resourceRequired == null ? 0 : template.resourceRequired.amount;
				lines.Add(Lang.Tran(template.name) + ": " + status.TotalDonated + " / " + required);
				int amount = required <= 0 ? 0 : Math.Min(required - status.TotalDonated, Session.Instance.Profile.Resources.Get(template.resourceRequired.type));
				if (!status.Completed && amount > 0)
				{
					buttons[Lang.Tran("alliance-project-contribute", new Dictionary<string, string> { { "project", Lang.Tran(template.name) }, { "amount", amount.ToString() } }, "Give [amount] to [project]")] =
						() => comms.ContributeToAllianceProjectCommand.Request(template, amount, ServerTime.Instance.GetCurrentTimeLong(), null, null);
				}
			}
			BasicDialog.Show(new BasicDialog.DialogData("title-headline-1")
			{
				Title = Lang.Tran("alliance-projects-title", "Projects"),
				Body = string.Join("\n", lines.ToArray()),
				Buttons = buttons
			});
		}, OfflineUtils.ShowOfflineDialog);
	}

	public void WarClicked()
	{
		Session.Instance.Contests.War.ShowMainDialog();
	}

	public void LeaveClicked()
	{
		RootUI.Instance.CloseAllDialogs();
		comms.LeaveAllianceCommand.StartDepartureSequence(false);
	}
}
