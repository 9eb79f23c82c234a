using UnityEngine;

/// <summary>
/// The result of an alliance war battle: won or lost against the node's defender, the leader
/// defeated, or the raid over for lack of strikes; closing it goes on to the troops' XP or home
/// (or on to what the caller waits for).
/// </summary>
public class PostWarBattleScreen : BaseDialog
{
	private const string PrefabId = "UI/PostWarBattleScreen";

	public UILabel HeadlineLabel;
	public UILabel BodyLabel;

	private TileWorld world;
	private bool goHome = true;

	public static PostWarBattleScreen Show(TileWorld world)
	{
		bool won = world.BattleDirector != null && world.BattleDirector.UserWon;
		return Show(world, won ? Lang.Tran("war-battle-won", "Node taken!") : Lang.Tran("war-battle-lost", "Node held"),
			won ? Lang.Tran("war-battle-won-desc", "The node now counts for your alliance.") : Lang.Tran("war-battle-lost-desc", "The defenders held the node."), true);
	}

	public static PostWarBattleScreen ShowLeaderDefeated(TileWorld world)
	{
		return Show(world, Lang.Tran("war-leader-defeated", "Leader defeated!"), Lang.Tran("war-leader-defeated-desc", "You defeated the enemy alliance's leader."), false);
	}

	public static PostWarBattleScreen ShowRaidFailed(TileWorld world)
	{
		return Show(world, Lang.Tran("war-raid-failed", "Out of strikes"), Lang.Tran("war-raid-failed-desc", "You have no strikes left in this war."), false);
	}

	private static PostWarBattleScreen Show(TileWorld world, string headline, string body, bool goHome)
	{
		PostWarBattleScreen screen = RootUI.AddDialogPrefab<PostWarBattleScreen>(ResourceLoader.Instance.Load<GameObject>(PrefabId));
		if (screen)
		{
			screen.world = world;
			screen.goHome = goHome;
			PopulateUtil.Activate(screen.HeadlineLabel, headline);
			PopulateUtil.Activate(screen.BodyLabel, body);
		}
		return screen;
	}

	public override void Close()
	{
		bool wasOpen = !IsClosed;
		base.Close();
		if (wasOpen && goHome)
		{
			PostBattleManager.ShowPostBattleXpSequenceOrGoHome(world);
		}
	}
}
