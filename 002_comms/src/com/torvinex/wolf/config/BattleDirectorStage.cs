/*
 * Battle director stages numbered 0 to 7, with Any as -1 and several names aliasing others.
 */
namespace com.torvinex.wolf.config
{
	public enum BattleDirectorStage
	{
		NotStarted = 0,
		Inactive = NotStarted,
		Ready = 1,
		Countdown = 2,
		Running = 3,
		BATTLING = Running,
		Stopping = 4,
		Finished = 5,
		POST_BATTLE = Finished,
		CompleteAndGapResolved = 6,
		DEFEATED = 7,
		Any = -1
	}
}
