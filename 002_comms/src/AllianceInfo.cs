using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// What an alliance shows about itself: flag, type, message of the day, motto, league and war
/// record.
/// </summary>
public class AllianceInfo
{
	public AllianceFlag Flag;
	public AllianceTO.AllianceType Type;
	public string MotD;
	public DateTime MotdDate;
	public string Motto;
	public int LeagueLevel;
	public int LeagueLevelProgress;
	public int MemberCount;
	public int WarsWon;
	public int WarStreak;
	public int WarBestStreak;

	public void SetFlag(AllianceFlag flag)
	{
		Flag = flag;
	}

	public void PopulateFromTO(AllianceTO to)
	{
		Flag = to.flag;
		Type = to.type;
		MotD = to.motd;
		Motto = to.motto;
		LeagueLevel = to.level;
		LeagueLevelProgress = to.leagueProgress;
		MemberCount = to.memberCount;
		WarsWon = to.warsWon;
		WarStreak = to.warStreak;
		WarBestStreak = to.warBestStreak;
	}

	public void PopulateToTO(AllianceTO to)
	{
		to.flag = Flag;
		to.type = Type;
		to.motd = MotD;
		to.motto = Motto;
		to.level = LeagueLevel;
		to.leagueProgress = LeagueLevelProgress;
		to.memberCount = MemberCount;
		to.warsWon = WarsWon;
		to.warStreak = WarStreak;
		to.warBestStreak = WarBestStreak;
	}

	/// <summary>
	/// The config of the league the alliance is in, by league level (0 is the first); null past
	/// the last.
	/// </summary>
	public LeagueLevelConfig GetLeagueLevelConfig()
	{
		LeagueLevelConfig[] configs = Config.Shared.leagueLevelConfigs;
		return LeagueLevel >= 0 && LeagueLevel < configs.Length ? configs[LeagueLevel] : null;
	}

	public string GetOpenCloseString()
	{
		return Type == AllianceTO.AllianceType.OPEN
			? Lang.Tran("alliance-type-open", "Open")
			: Lang.Tran("alliance-type-closed", "Invite only");
	}
}
