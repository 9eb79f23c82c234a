/// <summary>
/// Session of a campaign battle; campaign battles are checked like PvP ones, so they keep a
/// determinism log.
/// </summary>
public class CampaignWorldSession : BattleWorldSession
{
	public CampaignWorldSession() {}

	public override bool RecordDeterminismLogs
	{
		get { return true; }
	}
}
