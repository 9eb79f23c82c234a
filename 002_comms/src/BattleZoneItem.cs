using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A battle zone in the battle menu: its name, what a battle there costs and the attack button.
/// </summary>
public class BattleZoneItem : MonoBehaviour
{
	public UILabel NameLabel;
	public ResourceAmountSymbol Cost;
	public ButtonSymbol AttackButton;

	public void Setup(BattleZoneTemplate zone, Action<BattleZoneTemplate> attack)
	{
		PopulateUtil.Populate(NameLabel, Lang.Tran("battlezone-" + zone.id, zone.id));
		if (Cost)
		{
			Cost.gameObject.SetActive(zone.battleCost != null);
			if (zone.battleCost != null)
			{
				Cost.SetCost(zone.battleCost);
			}
		}
		if (AttackButton)
		{
			AttackButton.ResetOnClick(b => attack(zone));
		}
	}
}
