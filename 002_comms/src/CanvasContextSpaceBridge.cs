/*
 * Fills the space bridge building's context panel: a top panel about chests to open and one of two
 * bottom panels, chosen by the crystal count from ConfigUtils. SetUp rebuilds everything on
 * Populate and again each time the object is enabled. The two bottom holders are always toggled to
 * opposite states, so only one is visible. The no-crystals panel shows how long until a scheduled
 * free crystal item comes off cooldown. The button handlers send the player either to the space
 * bridge dialog or to the crystal shop.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class CanvasContextSpaceBridge : CanvasContextUpgrade {

  /// <summary>
  /// Serializable so each panel's widgets can be set in the inspector; every field is null-checked
  /// or passed to SetActiveIfExists before use.
  /// </summary>
  [Serializable]
  private struct PanelDetails {
    public UnityEngine.GameObject holder;
    public UILabel title;
    public UILabel description;
    public ButtonSymbol button;
  }

  [UnityEngine.SerializeField] private PanelDetails top;
  [UnityEngine.SerializeField] private PanelDetails bottomCrystalsAvailable;
  [UnityEngine.SerializeField] private PanelDetails bottomNoCrystals;

  public override void Populate(TileEntity entity) {
    base.Populate(entity);
    SetUp();
  }

  void OnEnable() {
    SetUp();
  }

  void SetUp() {
    //Upper panel:
    SetUpTopPanel();

    //Lower Panel:
    var numCrystals = ConfigUtils.GetRoosterCountForChestShopCategory();
    // A count of zero or less shows the no-crystals panel.
    if (numCrystals > 0) {
      SetUpBottomCrystalsAvailable();
    } else {
      SetUpBottomNoCrystals();
    }
  }

  void SetUpTopPanel() {
    var numChests = SpaceBridgeDialog.GetNumChestsToShow();

    if (top.title != null) {
      var substitutions = new Dictionary<string, string>{ { "amount", numChests.ToString() } };
      // Exactly one chest selects the singular key; zero and larger counts select the plural one,
      // with the count passed as amount.
      var titleKey = numChests == 1 ? "spacebridge-ctx-chest-amount" : "spacebridge-ctx-chest-amounts";
      top.title.text = Lang.Tran(titleKey, substitutions);
    }

    if (top.description != null) {
      if (numChests > 0) {
        top.description.text = Lang.Tran("spacebridge-ctx-ready-to-open");
      } else {
        top.description.text = Lang.Tran("spaceBridge-GetMoreCrystals");
      }
    }

    if (top.button != null) {
      if (numChests > 0) {
        top.button.SetText(Lang.Tran("buttonSpaceBridge-OpenCrystals"));
      } else {
        top.button.SetText(Lang.Tran("buttonSpaceBridge-Store"));
      }
    }
  }

  void SetUpBottomCrystalsAvailable() {
    GameObjectUtils.SetActiveIfExists(bottomNoCrystals.holder, false);
    GameObjectUtils.SetActiveIfExists(bottomCrystalsAvailable.holder, true);

    if (bottomCrystalsAvailable.title != null) {
      var numCrystals = ConfigUtils.GetRoosterCountForChestShopCategory();
      var substitutions = new Dictionary<string, string>{ { "amount", numCrystals.ToString() } };
      var titleKey = numCrystals == 1 ? "spacebridge-ctx-chest-amount" : "spacebridge-ctx-chest-amounts";
      bottomCrystalsAvailable.title.text = Lang.Tran(titleKey, substitutions);
    }
  }

  void SetUpBottomNoCrystals() {
    GameObjectUtils.SetActiveIfExists(bottomCrystalsAvailable.holder, false);
    GameObjectUtils.SetActiveIfExists(bottomNoCrystals.holder, true);

    if (bottomNoCrystals.description != null) {
      var substitutions = new Dictionary<string, string>();
      var userProfile = Session.Instance.Profile;
      var cartScheduledShopItems = ConfigUtils.GetTimesWhenFreeCrystalsBecomeAvailable(userProfile);
      var timeSinceLastPurchase = new TimeSpan();
      DateTime? earliestFreeCrystalTime = new DateTime?(new DateTime());
      var crystalShopItem = (ShopCategoryItem)null;
      var currentTime = ServerTime.Instance.GetCurrentTime();
      // Each item whose free time is still ahead replaces the previous pick, so the last such
      // entry in enumeration order is kept, which is not necessarily the soonest. Items whose time
      // has already passed are skipped.
      foreach (var entry in cartScheduledShopItems) {
        var shopCategoryItem = entry.Key;
        var timeAfterPurchase = entry.Value;
        var lastPurchaseAt = userProfile.ScheduledItems.GetLastPurchaseTimeForItem(shopCategoryItem.itemId);
        var time = currentTime - DateUtils.UnixTimeStampToDateTime(lastPurchaseAt.Value);
        if (timeAfterPurchase > currentTime) {
          earliestFreeCrystalTime = new DateTime?(timeAfterPurchase);
          timeSinceLastPurchase = time;
          crystalShopItem = shopCategoryItem;
        }
      }

      // When no item is pending, the description keeps whatever text it already had.
      if (crystalShopItem != null) {
        var cooldownInHours = crystalShopItem.scheduledCoolDownInHours;
        // For example, a 24-hour cooldown with the last purchase 20 hours ago gives 86400 - 72000
        // = 14400 seconds, which is then shown as a friendly span.
        var remainingTimeinSeconds = (int)cooldownInHours * 3600 - (int)timeSinceLastPurchase.TotalSeconds;
        var time = DateUtils.CreateFriendlyTimeSpanString(remainingTimeinSeconds, string.Empty);
        substitutions["time"] = time.ToString();
        bottomNoCrystals.description.text = Lang.Tran("spacebridge-ctx-time", substitutions);
      }
    }
  }

  public void OpenSpaceBridge() {
    if (SpaceBridgeDialog.GetNumChestsToShow() > 0) {
      // Closes this context panel before opening the dialog; with no chests the shop opens
      // instead, matching the top button's Store text.
      this.End();
      SpaceBridgeDialog.Show(false);
    } else {
      SceneTransitions.GoToCrystalShop(string.Empty);
    }
  }

  public void ClaimCrystals() {
    SceneTransitions.GoToCrystalShop(string.Empty);
  }
}
