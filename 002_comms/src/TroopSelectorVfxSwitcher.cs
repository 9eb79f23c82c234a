/*
 * Switches the visual states of a troop selector. Awake hides all of them. Setup shows the present
 * or empty state for a given troop and lock flag, and replays the added effect when the troop
 * changes.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class TroopSelectorVfxSwitcher : MonoBehaviour, PrefabSymbolic
{
	[SymbolInternal]
	[SerializeField]
	private GameObject empty;

	[SymbolInternal]
	[SerializeField]
	private GameObject emptyAndNext;

	[SerializeField]
	[SymbolInternal]
	private GameObject troopPresent;

	[SymbolInternal]
	[SerializeField]
	private GameObject troopAddedEffect;

	[SerializeField]
	[SymbolInternal]
	private GameObject troopLevelUpEffect;

	private TroopTemplate currentTroop;

	public void Awake()
	{
		GameObjectUtils.SetActiveIfExists(empty, active: false);
		GameObjectUtils.SetActiveIfExists(emptyAndNext, active: false);
		GameObjectUtils.SetActiveIfExists(troopAddedEffect, active: false);
		GameObjectUtils.SetActiveIfExists(troopPresent, active: false);
		GameObjectUtils.SetActiveIfExists(troopLevelUpEffect, active: false);
	}

	public void Setup(TroopTemplate newTroop, bool locked)
	{
		GameObjectUtils.SetActiveIfExists(troopAddedEffect, active: false);
		// Turning it off and then on restarts the added effect, but only when the troop reference
		// differs. The casts to object make this an identity check rather than a call to any
		// equality overload.
		GameObjectUtils.SetActiveIfExists(troopAddedEffect, (object)currentTroop != (object)newTroop);
		// A locked slot shows the present state even without a troop. The empty state shows only
		// when the slot is unlocked and has no troop.
		GameObjectUtils.SetActiveIfExists(troopPresent, (newTroop != null) ? true : locked);
		GameObjectUtils.SetActiveIfExists(empty, newTroop == null && !locked);
		GameObjectUtils.SetActiveIfExists(emptyAndNext, active: false);
		currentTroop = newTroop;
	}

	/// <summary>
	/// Restarts the level-up effect.
	/// </summary>
	public void TriggerLevelUpEffect()
	{
		GameObjectUtils.SetActiveIfExists(troopLevelUpEffect, active: false);
		GameObjectUtils.SetActiveIfExists(troopLevelUpEffect, active: true);
	}
}
