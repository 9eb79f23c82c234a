using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The stages of the personal tournament: the player's fights left, and the tournament they may
/// join.
/// </summary>
public abstract class PersonalTournamentStage : ContestStageBase
{
	/// <summary>
	/// A personal tournament of the config the player could start.
	/// </summary>
	public ContestTemplate FindAvailableContest()
	{
		foreach (ContestTemplate contest in Config.Shared.contests)
		{
			if (contest.type == ContestType.PERSTOUR)
			{
				return contest;
			}
		}
		return null;
	}

	/// <summary>
	/// The progress of the player of this session; null for anyone else or when not known.
	/// </summary>
	public PTProgressItemTO FindPlayerProgress(string clide)
	{
		if (Data == null || !Session.HasProfile || Session.Instance.Profile.Clide != clide)
		{
			return null;
		}
		return Data.ptProgress;
	}

	public void UpdatePlayerProgress(ContestParticipantUpdateTO update)
	{
		if (Data != null && update.ptProgress != null)
		{
			Data.ptProgress = update.ptProgress;
		}
	}

	public void PopulateAnalyticFields(Dictionary<string, string> fields)
	{
		fields["pv_contest"] = Id;
		fields["pv_contest_stage"] = StageTemplate == null ? string.Empty : StageTemplate.type.ToString();
		if (Data != null && Data.ptProgress != null)
		{
			fields["pv_fights_remaining"] = Data.ptProgress.fightsRemaining.ToString();
		}
	}
}
