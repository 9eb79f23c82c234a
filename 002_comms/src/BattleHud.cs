using UnityEngine;

/// <summary>
/// The HUD over a battle the player fights: the time left, the loot, and a button that retreats.
/// </summary>
public class BattleHud : BaseBattleHud
{
	private const string PrefabId = "UI/BattleHud";

	public static BattleHud Show()
	{
		GameObject prefab = ResourceLoader.Instance.Load<GameObject>(PrefabId);
		return prefab == null ? null : RootUI.AddPrefab<BattleHud>(prefab);
	}

	public override string GetExitText()
	{
		return Lang.Tran("battle-exit-title", "Retreat from the battle?");
	}

	public override string GetExitButtonText()
	{
		return Lang.Tran("battle-exit-button", "Retreat");
	}
}
