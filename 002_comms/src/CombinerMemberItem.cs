/*
 * Shows one troop slot of a combiner: a portrait, a border, and locked or just-unlocked
 * decorations. SetUpgradePath resolves the level-1 template of an upgrade path and hands it to the
 * public Setup, which callers may also use directly with a template. A null path or a missing
 * level-1 template leaves the item unchanged.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class CombinerMemberItem : MonoBehaviour, Symbolic
{
    [SymbolInternal, SerializeField]
    private PortraitPanelSymbol portrait;
    [SerializeField, SymbolInternal]
    private GameObject[] lockedObjects;
    [SerializeField, SymbolInternal]
    private GameObject[] justUnlockedObjects;
    [SerializeField, SymbolInternal]
    private Animator unlockingAnimation;
    [SerializeField, SymbolInternal]
    private TroopStarComponent troopStarComponent;

	// Use this for initialization
	public void SetUpgradePath (TroopUpgradePath upgradePath, bool locked)
	{
        if (upgradePath != null)
        {
            Setup(upgradePath, locked);
        }
	}

    private void Setup(TroopUpgradePath upgradePath, bool locked)
    {
        TroopTemplate firstLevelTroopTemplate = TroopUtils.GetTroopLevel(upgradePath, 1);
        if (firstLevelTroopTemplate != null)
        {
            Setup(firstLevelTroopTemplate, locked, false);
        }
    }

    /// <summary>
    /// Locked: locked objects on, just-unlocked objects off, animator off. Unlocked: both groups
    /// and the animator follow justUnlocked, so a plain unlocked slot hides all of them.
    /// </summary>
    public void Setup(TroopTemplate troopTemplate, bool locked, bool justUnlocked)
    {
        if (portrait)
        {
            portrait.SetTemplate(troopTemplate, locked);
        }

        // Only the locked case touches the border sprite.
        if (locked && troopStarComponent && troopStarComponent.BorderSprite)
        {
            troopStarComponent.BorderSprite.spriteName = troopStarComponent.LockedBorderSprite;
        }

        GameObjectUtils.SetAllActive(locked ? true : justUnlocked , lockedObjects);
		GameObjectUtils.SetAllActive(locked ? false : justUnlocked, justUnlockedObjects);

        if (unlockingAnimation != null)
        {
            unlockingAnimation.enabled = locked ? false : justUnlocked;
        }
    }
}
