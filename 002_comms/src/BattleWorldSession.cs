using System.Collections;

/// <summary>
/// Session of a battle against a base: the intro before the view loads, the battle HUD after.
/// </summary>
public class BattleWorldSession : WorldSessionTyped<BattleWorldSetup>
{
	public BattleWorldSession() {}

	public override IEnumerator OnBeforeWorldViewLoaded()
	{
		return BeforeBattleViewLoadedTask();
	}

	public override IEnumerator OnAfterWorldViewLoaded(WorldView worldView)
	{
		return AfterBattleViewLoadedTask(worldView);
	}
}
