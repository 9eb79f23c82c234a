/*
 * Shows one reward inside a bundle through a portrait, an optional name and an optional "x N"
 * quantity. The purchase overload hides the effect and, for currency rewards, takes the count from
 * the resource amount. The reward-only overload shows the effect only for currency types listed in
 * VFXList, and it always hides the quantity.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;

/// <summary>
/// Entry that shows item within an in app bundle
/// </summary>
public class BundleItem : MonoBehaviour 
{
    #region Properties

    [SerializeField] private PortraitPanelSymbol Portrait;
    [SerializeField] private UILabel Name;
    [SerializeField] private UILabel XQuantity;
    [SerializeField] private GameObject XQuantityHolder;
    [SerializeField] private GameObject ItemVFX;
    [SerializeField] private List<ResourceType> VFXList;

    #endregion

    public void Setup(InAppPurchaseBundleItem item, int quantity)
    {
        var count = quantity;
        GameObjectUtils.SetActiveIfExists(ItemVFX, false);
        this.Portrait.SetTemplate(item.reward, quantity);
        // For currency the resource amount replaces the passed quantity in the label. For example,
        // quantity 1 with an amount of 500 shows x 500, while the portrait still gets 1.
        if (item.reward is CurrencyReward)
        {
            var rewardCont = item.reward as CurrencyReward;
            count = rewardCont.resource.amount;
            
            if (this.Name != null)
            {
                this.Name.text = WolfLang.GetName(rewardCont.resource.type);
            }        
        }

        // A count of zero or below passes null instead of text. The holder shows only above one,
        // so a count of 1 sets the label but keeps its holder hidden.
        PopulateUtil.Activate(this.XQuantity, count <= 0 ? null : Lang.Tran("x-number", "Number", StringUtils.AddCommasToNumber(count), "x [Number]") );
        GameObjectUtils.SetActiveIfExists(this.XQuantityHolder, count > 1);
    }

    public void Setup(BaseReward reward)
    {
        var showVFX = false;
        if (reward is CurrencyReward)
        {
            var currencyReward = reward as CurrencyReward;

            // A currency reward with a null resource never shows the effect.
            showVFX = currencyReward.resource != null && VFXList.Any(vfxType => vfxType == currencyReward.resource.type);
        }
        
        GameObjectUtils.SetActiveIfExists(ItemVFX, showVFX);
        this.Portrait.SetTemplate(reward, 1);
        PopulateUtil.Activate(this.XQuantity, null);
        GameObjectUtils.SetActiveIfExists(this.XQuantityHolder, false);
    }
}
