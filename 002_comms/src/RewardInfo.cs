/*
 * Displays a single reward, choosing which widgets to show from the reward's runtime type. Setup
 * first resets the view to the generic reward holder and fills the portrait, then adjusts it:
 * currency and chest rewards get the resource symbol, boosts get their name, image and header,
 * chests get their name and header, and name changes get a title. Troop unlocks switch to the
 * troop holder with selector, stars, name and description, and their title says whether the troop
 * is new or a duplicate turned into spark. The info button shows only for chest rewards with a
 * client chest and opens the crystal contents dialog.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class RewardInfo : MonoBehaviour
{
    [SerializeField] private UILabel titleLabel;
    [SerializeField] private UIScalingSprite genericSprite;
    [SerializeField] private ResourceAmountSymbol rewardResource;
    [SerializeField] private PortraitPanelSymbol portrait;
    [SerializeField] private UILabel rewardTypeHeader;

    [SerializeField] private TroopUpgradeControl sparkRewardTroopUpgradeControl;
    [SerializeField] private PortraitPanelSymbol sparkRewardTroop;

    /// <summary>
    /// When true, currency and chest rewards hide the portrait's first label.
    /// </summary>
    [SerializeField] bool resourceKillsLabel = false;


    [SerializeField] private GameObject rewardHolder;
    [SerializeField] private ButtonSymbol infoButton;

    [SerializeField] private TroopUnlock troopUnlock;
    
    /// <summary>
    /// Kept so the info button handler can find the chest through GetClientChest after Setup
    /// returns.
    /// </summary>
    private BaseReward template;

    /// <summary>
    /// Returns true on every path.
    /// </summary>
    public bool Setup(BaseReward template, int count)
    {
        this.template = template;
        // Reset at the start so that a view previously set up for a troop unlock goes back to the
        // generic reward layout.
        GameObjectUtils.SetActiveIfExists(troopUnlock.troopHolder, false);
        GameObjectUtils.SetActiveIfExists(rewardHolder, true);

        //populate the portrait to start with, so we can override certain things if needed
        if (portrait)
        {
            portrait.SetTemplate( template, count, true );
        }

        if (rewardTypeHeader != null)
        {
            rewardTypeHeader.gameObject.SetActive(false);
        }

        if (infoButton)
        {
            // The handler is attached in every case, but ShowCrystalContents does nothing when
            // there is no client chest.
            infoButton.gameObject.SetActive(HaveClientChest());
            infoButton.ResetOnClick((sym) => ShowCrystalContents());
        }

        //setup (or not) the resource amount symbol
        if(rewardResource != null)
        {
            // Only currency and chest rewards show the resource symbol; any other reward hides it.
            bool isResource = template is CurrencyReward || template is ChestReward;
            rewardResource.gameObject.SetActive(isResource);

            if(template is CurrencyReward)
            {
                rewardResource.SetCost(((CurrencyReward)template).resource, false);
            }
            else if(template is ChestReward)
            {
                rewardResource.SetChest(template as ChestReward);
            
                rewardResource.InternalLabel.text = string.Empty;// force no text because we are using the big icon
            }

            if(isResource && resourceKillsLabel && portrait)
            {
                GameObjectUtils.SetActiveIfExists(portrait.GetComponent<LabelSymbol>().GetLabel(0), false);
            }

            if (rewardTypeHeader != null)
            {
                rewardTypeHeader.gameObject.SetActive(true);
                rewardTypeHeader.text = Lang.Tran("reward-header-resource", "Resources Gained");
            }
        }

        if(template is BattleBoosterReward)
        {
            BattleBoost battleBoost = Config.Shared.GetBoostById(((BattleBoosterReward)template).boost_id);

            if (titleLabel)
            {
                titleLabel.text = Lang.Tran(battleBoost.name);
            }

            if (battleBoost.image != null && genericSprite != null)
            {
                genericSprite.gameObject.SetActive(true);
                ResourceLoader.Instance.LoadInto(genericSprite, battleBoost.image);
            }

            if (rewardTypeHeader != null)
            {
                rewardTypeHeader.gameObject.SetActive(true);
                rewardTypeHeader.text = Lang.Tran("reward-header-boost", "Battle Boost Gained");
            }
        }
        else if(template is ChestReward)
        {
            PopulateUtil.Activate(titleLabel, ConfigUtils.GetChestName(((ChestReward)template).chestId_id));
            if (rewardTypeHeader != null)
            {
                rewardTypeHeader.gameObject.SetActive(true);
                rewardTypeHeader.text = Lang.Tran("reward-header-chest", "Chest Gained");
            }
        }
        else if(template is PlayerNameChangeReward)
        {
            PopulateUtil.Activate(titleLabel, Lang.Tran("reward-name-change", "Name Change"));
        }
        else if (template is TroopUnlockReward)
        {
            TroopUnlockReward troopUnlockReward = template as TroopUnlockReward;
            // Looks first for the player's own level of this troop; a null result means the
            // profile has no level for that upgrade path.
            TroopLevelTO troopLevel = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(troopUnlockReward.troopUpgradePath_id);

            TroopTemplate troopTemplate = troopLevel == null ? null : TroopUtils.GetTemplate(troopLevel);

            // If there is no owned level or template, the config upgrade path is used, trying
            // level 0 first and then level 1.
            if (troopTemplate == null)
            {
                var troopUpgradePath = Config.Shared.GetTroopUpgradePathById(troopUnlockReward.troopUpgradePath_id);
                if (troopUpgradePath != null)
                {
                    troopTemplate = TroopUtils.GetTroopLevel(troopUpgradePath, 0) ??
                    TroopUtils.GetTroopLevel(troopUpgradePath, 1);
                }
            }

            // The troop layout is used only when a selector is assigned; it then replaces the
            // generic reward holder.
            if (troopUnlock.troopSelector != null)
            {
                GameObjectUtils.SetActiveIfExists(troopUnlock.troopHolder, true);
                GameObjectUtils.SetActiveIfExists(rewardHolder, false);
                troopUnlock.troopSelector.Setup(troopTemplate, null, new TroopSelectorGridItemParameters());
                SetUpStars(troopTemplate);
                troopUnlock.troopName.text = Lang.Tran(EntityTemplateCommonUtils.GetName(troopTemplate));
                troopUnlock.troopDescription.text = Lang.Tran(EntityTemplateCommonUtils.GetDescription(troopTemplate));
            }

            // The title is set only when the player has a level for the troop. An unviewed troop
            // gets the unlocked title and is then passed to SetTroopViewed; an already viewed one
            // gets the duplicate title with the spark amount from its upgrade path.
            if (troopLevel != null)
            {
                if (TroopUtils.HasBeenViewed(troopLevel) == false)
                {
                    PopulateUtil.Activate(titleLabel, Lang.Tran("character-unlocked", "character", Lang.Tran(EntityTemplateCommonUtils.GetName(troopTemplate)), "[character] UNLOCKED"));
                    Session.Instance.Profile.RoosterData.SetTroopViewed(troopTemplate.id, false);
                }
                else
                {
                    Dictionary<string, string> tags = new Dictionary<string, string>
                    {
                        { "character", Lang.Tran(EntityTemplateCommonUtils.GetName(troopTemplate)) },
                        { "amount", TroopUtils.GetDuplicateSparkAmount(troopTemplate.troopUpgradePath).ToString() }
                    };

                    PopulateUtil.Activate(titleLabel, Lang.Tran("character-duplicate-spark-received", tags, "Already own [character], converted to [amount] Spark"));
                }
            }
        }

        return true;
    }
    
    private void SetUpStars(TroopTemplate troopTemplate)
    {
        // Does nothing when no star component is assigned.
        if (troopUnlock.troopStarComponent == null)
        {
            return;
        }

        if (troopTemplate != null)
        {
            troopUnlock.troopStarComponent.SetTroop(troopTemplate);
        }
        else
        {
            TroopUpgradePath troopUpgradePath = troopTemplate == null ? null : troopTemplate.troopUpgradePath;
            if (troopUpgradePath != null)
            {
                troopUnlock.troopStarComponent.SetStars(troopUpgradePath.troopStars);
            }
        }
    }

    /// <summary>
    /// Returns null for any reward that is not a ChestReward, or when the chest has no chestId.
    /// </summary>
    private ClientChestTemplate GetClientChest()
    {
        ChestReward chestReward = template as ChestReward;
        ClientChestTemplate clientChest = null;
        if (chestReward != null)
        {
            clientChest = chestReward.chestId;
        }
        return clientChest;
    }

    private bool HaveClientChest()
    {
        return GetClientChest() != null;
    }

    public void ShowCrystalContents()
    {
        ClientChestTemplate clientChest = GetClientChest();
        if (clientChest != null)
        {
            CrystalContentsDialog.Show(clientChest);
        }
    }

    /// <summary>
    /// Groups the inspector references used by the troop-unlock layout.
    /// </summary>
    [Serializable]
    private struct TroopUnlock
    {
        public TroopSelectorGridItem troopSelector;
        public TroopStarComponent troopStarComponent;
        public GameObject troopHolder;
        public UILabel troopName;
        public UILabel troopDescription;
    }
}
