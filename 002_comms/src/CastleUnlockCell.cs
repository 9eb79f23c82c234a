/*
 * Fills one row of a castle unlock table: the count added, "new" and level-changed markers, the
 * portrait, the level label and the building name.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class CastleUnlockCell : MonoBehaviour
{
    [SerializeField]
    private UILabel extraCount;
    [SerializeField]
    private UILabel newLevel;
    [SerializeField]
    private UILabel unlockName;
    [SerializeField]
    private GameObject newTag;
    [SerializeField]
    private PortraitPanelSymbol portrait;

    public void Populate(BuildingCastleUnlock unlock)
    {
        // A count of 0 or less shows nothing; 1200 shows "+1,200".
        PopulateUtil.Populate(extraCount, unlock.AddCount <= 0 ? string.Empty : "+" + StringUtils.AddCommasToNumber(unlock.AddCount));
        GameObjectUtils.SetActiveIfExists(newTag, unlock.IsNew);
        GameObjectUtils.SetActiveIfExists(newLevel, unlock.ChangedLevel);

        if (portrait)
        {
            if (portrait.ScalingSprite)
            {
                // The portrait's scaling sprite is centred on a fixed sub-rectangle before the
                // template is set.
                portrait.ScalingSprite.Center = new Rect(0.1f, 0f, 0.8f, 0.8f);
            }
            portrait.SetTemplate(unlock.template, 1, true);
        }
        // The level and name labels are left unchanged when the unlock has no template.
        if (unlock.template != null)
        {
            if(newLevel != null)
                newLevel.text = Lang.Tran("castle-unlock-building-level", new Dictionary<string, string> { {"level", string.Empty + unlock.template.level} }, "Level [level]");
            if (unlockName != null)
                unlockName.text = Lang.Tran(unlock.template.GetName());
        }
    }
}
