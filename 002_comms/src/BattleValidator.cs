using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Checks a battle result by playing its inputs again in a world of its own, without views, and
/// reports whether the replay reaches the same destruction.
/// </summary>
public static class BattleValidator
{
	/// <summary>
	/// Ticks a replay runs at most before it is given up as never ending.
	/// </summary>
	private const int MAX_TICKS = 20000;

	public static bool ReportResult(BattleResultTO result, WorldSetup setup)
	{
		if (result == null || result.replay == null)
		{
			return false;
		}
		ReplayWorldSetup replaySetup = new ReplayWorldSetup(setup.Layout, result, setup.GetTroopLevelsTO());
		TileWorld world = new TileWorld(replaySetup);
		BattleDirector director = world.BattleDirector;
		for (int i = 0; i < MAX_TICKS && director.Stage < BattleDirectorStage.POST_BATTLE; i++)
		{
			world.Tick(world.TickDeltaTime);
		}
		int destruction = director.GetDestructionDonePercent();
		bool matched = director.Stage >= BattleDirectorStage.POST_BATTLE && destruction == (int)result.destruction;
		if (matched)
		{
			Logger.InfoCh(LogChannels.TileWorld, "Battle validated: destruction " + destruction);
		}
		else
		{
			Logger.ErrorCh(LogChannels.TileWorld, ErrorCodes.TileWorld, "Battle did not validate: destruction " + destruction + " against " + result.destruction + " at stage " + director.Stage);
		}
		return matched;
	}
}
