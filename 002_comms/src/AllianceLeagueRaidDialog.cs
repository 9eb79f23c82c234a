/*
 * Builds the league screen from the session's Kingdom League stage and keeps it current. Start
 * subscribes to contest stage changes, asks the server for war progress and fills the view once.
 * After that, every KDLEAGUE stage change fills it again through Populate. Populate also caches
 * the rival node that the scout and raid buttons act on. Close raises OnClosedDialog at most once,
 * carrying whether the raid button led to the close.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The alliance war screen: how the alliance's kingdom league stands, with its start, skip and
/// nudge, the next rival node to raid or scout, and the strikes the player has left.
/// OnClosedDialog tells whether the player went on to raid again (true) or just closed it (false).
/// </summary>
public class AllianceLeagueRaidDialog : BaseDialog
{
	private const string PrefabId = "UI/AllianceLeagueRaidDialog";

	public UILabel StatusLabel;
	public GameObject StartButton;
	public GameObject SkipButton;
	public GameObject NudgeButton;
	public GameObject NodePanel;
	public UILabel NodeLabel;
	public RaidStrikeComponent Strikes;

	public event Action<bool> OnClosedDialog;

	/// <summary>
	/// Set only by RaidAgainClicked just before Close, so the close event reports true only on that
	/// path.
	/// </summary>
	private bool raidAgain;
	/// <summary>
	/// Chosen in Populate. It is null when no league is running, when there is no league data, or
	/// when every node has the player's own clide; then the node panel is hidden and scout and raid
	/// do nothing.
	/// </summary>
	private WarNodeTO node;

	public static AllianceLeagueRaidDialog Show()
	{
		return RootUI.AddDialogPrefab<AllianceLeagueRaidDialog>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
	}

	protected override void Start()
	{
		base.Start();
		if (Dialog)
		{
			Dialog.Title = Lang.Tran("contest-kdleague", "Kingdom League");
		}
		Session.Instance.Contests.StageChanged += OnStageChanged;
		Session.Instance.Network.Enqueue(new comms.GetWarProgressCommand());
		Populate();
	}

	void OnDestroy()
	{
		// The handler is added in Start; the Session.Exists check keeps this from touching a
		// session that is already gone.
		if (Session.Exists)
		{
			Session.Instance.Contests.StageChanged -= OnStageChanged;
		}
	}

	private void OnStageChanged(ContestType type)
	{
		// A destroyed Unity object compares false, so a late event reaching a dead dialog is
		// ignored.
		if (this && type == ContestType.KDLEAGUE)
		{
			Populate();
		}
	}

	private void Populate()
	{
		KingdomLeagueStage league = Session.Instance.Contests.KingdomLeague;
		// A league counts as running when its stage template exists and its type is not NONE.
		bool running = league.StageTemplate != null && league.StageTemplate.type != ContestStageType.NONE;
		PopulateUtil.Activate(StatusLabel, running ? league.GetStatusText() : Lang.Tran("contest-kdleague-none", "Your alliance may enter the Kingdom League."));
		// Start is only offered when no league is running and the shared config holds a KDLEAGUE
		// contest.
		GameObjectUtils.SetActiveIfExists(StartButton, !running && FindLeague() != null);
		GameObjectUtils.SetActiveIfExists(SkipButton, running && league.GetTimeToExpire() > TimeSpan.Zero);
		GameObjectUtils.SetActiveIfExists(NudgeButton, running);
		string clide = Session.Instance.Profile.Clide;
		// Takes the first node whose clide differs from the player's, that is, the first one the
		// player does not own.
		node = running && league.Data != null ? ArrayUtils.Find(league.Data.nodes, n => n.clide != clide) : null;
		GameObjectUtils.SetActiveIfExists(NodePanel, node != null);
		PopulateUtil.Populate(NodeLabel, node == null ? string.Empty : node.nodeId);
		if (Strikes)
		{
			// Shows the league progress morale, or 0 when the league is not running or any object
			// along that chain is null.
			Strikes.SetStrikes(running && league.Data != null && league.Data.klProgress != null ? league.Data.klProgress.morale : 0);
		}
	}

	private static ContestTemplate FindLeague()
	{
		return Array.Find(Config.Shared.contests, c => c.type == ContestType.KDLEAGUE);
	}

	public void StartClicked()
	{
		comms.StartKingdomLeagueCommand.Start(FindLeague());
	}

	public void SkipClicked()
	{
		comms.PayToSkipContestCommand.TryAndEnqueue(Session.Instance.Contests.KingdomLeague.ContestTemplate);
	}

	public void NudgeClicked()
	{
		KingdomLeagueStage league = Session.Instance.Contests.KingdomLeague;
		comms.NudgeContestCommand.CreateAndEnqueue(league.Id, league.ContestTemplate, league.StageTemplate);
	}

	public void ScoutClicked()
	{
		if (node != null)
		{
			Close();
			comms.ScoutWarRivalCommand.StartVisitCoroutine(node.clide, node.nodeId);
		}
	}

	public void RaidAgainClicked()
	{
		if (node != null)
		{
			raidAgain = true;
			Close();
			comms.AttackWarNodeCommand.StartCoroutine(node);
		}
	}

	public override void Close()
	{
		// Read before base.Close, so a second Close on an already closed dialog does not raise
		// OnClosedDialog again.
		bool wasOpen = !IsClosed;
		base.Close();
		if (wasOpen && OnClosedDialog != null)
		{
			OnClosedDialog(raidAgain);
		}
	}
}
