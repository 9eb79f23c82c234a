using UnityEngine;

/// <summary>
/// The HUD over the replay of an attack on the player's base: who attacked, with the replay's
/// controls.
/// </summary>
public class ReplayAttackedHud : ReplayHud
{
	private const string AttackedPrefabId = "UI/ReplayAttackedHud";

	[SerializeField] private UILabel attackerLabel;

	public new static ReplayAttackedHud Show()
	{
		return Show<ReplayAttackedHud>(AttackedPrefabId);
	}

	protected override void Start()
	{
		base.Start();
		ReplayWorldSetup setup = World.Setup as ReplayWorldSetup;
		string attacker = setup == null || setup.resultTo == null ? null : setup.resultTo.attackerName;
		PopulateUtil.Activate(attackerLabel, string.IsNullOrEmpty(attacker) ? null : Lang.Tran("replay-attacked-by", "Name", attacker));
	}
}
