using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The stage each contest type (war, personal tournament, kingdom league, elite mode) is at for
/// the player, kept from the server's contest states. StageChanged fires when one moves to
/// another stage.
/// </summary>
public class UserContests : PlayerComponent
{
	private readonly Dictionary<ContestType, ContestStageBase> stages = new Dictionary<ContestType, ContestStageBase>();

	public event Action<ContestType> StageChanged;

	public UserContests()
	{
		foreach (ContestType type in new[] { ContestType.WAR, ContestType.PERSTOUR, ContestType.KDLEAGUE, ContestType.ELITEMODE })
		{
			ClearContest(type);
		}
	}

	public WarContestStage War
	{
		get { return Get(ContestType.WAR) as WarContestStage; }
	}

	public PersonalTournamentStage PersonalTournament
	{
		get { return Get(ContestType.PERSTOUR) as PersonalTournamentStage; }
	}

	public KingdomLeagueStage KingdomLeague
	{
		get { return Get(ContestType.KDLEAGUE) as KingdomLeagueStage; }
	}

	public EliteModeStage EliteMode
	{
		get { return Get(ContestType.ELITEMODE) as EliteModeStage; }
	}

	public ContestStageBase Get(ContestType type)
	{
		ContestStageBase stage;
		stages.TryGetValue(type, out stage);
		return stage;
	}

	public void PopulateFromTOs(ContestTO[] contests)
	{
		if (contests != null)
		{
			foreach (ContestTO contest in contests)
			{
				UpdateState(contest, ContestStateUpdatePeriod.Load);
			}
		}
	}

	/// <summary>
	/// Takes the contest's state: its stage handler is made again when the stage changed, else it
	/// only gets the new data. Leaving a stage of elite mode settles its honour.
	/// </summary>
	public void UpdateState(ContestTO state, ContestStateUpdatePeriod period)
	{
		ContestTemplate contest = Config.Shared.GetContestTemplateById(state.contestId);
		if (contest == null)
		{
			Logger.WarnCh("contests", "Unknown contest " + state.contestId);
			return;
		}
		ContestStage stage = Array.Find(contest.stages, s => s.id == state.stageId) ?? NoneStage();
		ContestStageBase current = Get(contest.type);
		if (current != null && current.ContestTemplate == contest && current.StageTemplate == stage)
		{
			current.Update(state);
			return;
		}
		ContestStageBase next = ContestHandlersMapping.Create(this, contest.type, stage, contest);
		next.Update(state);
		stages[contest.type] = next;
		EliteModeStage previousElite = current as EliteModeStage;
		if (previousElite != null && previousElite.StageTemplate != null && previousElite.StageTemplate.type != ContestStageType.NONE && period == ContestStateUpdatePeriod.Live)
		{
			comms.ReconcileEliteStageCommand.CreateAndEnqueue(previousElite, (EliteModeStage)next);
		}
		if (StageChanged != null)
		{
			StageChanged(contest.type);
		}
	}

	/// <summary>
	/// A state that arrived before the sync: kept like any other, as of the sync's load.
	/// </summary>
	public void StateEnteredPreSync(ContestTO state)
	{
		UpdateState(state, ContestStateUpdatePeriod.Load);
	}

	public void OnPrePollNotification()
	{
		foreach (ContestStageBase stage in new List<ContestStageBase>(stages.Values))
		{
			stage.OnPrePollNotification();
		}
	}

	/// <summary>
	/// The alliance's league changed: the kingdom league's state is asked for again at the next
	/// poll.
	/// </summary>
	public void ProcessLeagueChangeNotification(AllianceLeagueChangeTO change)
	{
		Logger.InfoCh("contests", "League changed to " + change.newLeague + " (" + change.newLeagueProgress + ")");
	}

	/// <summary>
	/// A battle ended: a contest stage running out meanwhile is taken as ended.
	/// </summary>
	public void OnBattleFinished(TileWorld world)
	{
		foreach (ContestStageBase stage in new List<ContestStageBase>(stages.Values))
		{
			if (stage.Data != null && stage.Data.stageEndTime > 0 && stage.GetTimeToExpire() <= TimeSpan.Zero && stage.StageTemplate != null && stage.StageTemplate.type == ContestStageType.INPROGRESS)
			{
				Logger.InfoCh("contests", "Contest " + stage.Id + " ran out during the battle");
			}
		}
	}

	/// <summary>
	/// The contest type is back at no contest.
	/// </summary>
	public void ClearContest(ContestType type)
	{
		ContestStageBase none = ContestHandlersMapping.Create(this, type, NoneStage());
		ContestStageBase current = Get(type);
		stages[type] = none;
		if (current != null && StageChanged != null)
		{
			StageChanged(type);
		}
	}

	private static ContestStage NoneStage()
	{
		return new ContestStage { id = "none", type = ContestStageType.NONE };
	}
}
