/*
 * Lists one shop category as rows in a pooled grid and rebuilds that list whenever the user's
 * timelines or the live config change. Refresh collects group items and single items that pass
 * availability checks. It adds live time-limited chests and bundles, moves buildings the player
 * cannot use yet to the bottom, and drops chests whose show requirements fail. Each row gets a
 * prefab chosen by its kind. An InShopContext for the category is kept on the session context
 * stack while the dialog is open and removed on close or destroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;

public class ShopCategoryDialog : BaseDialog {

    public ShopCategoryDialogItem ItemPrefab;
    public ShopCategoryDialogItem GroupItemPrefab;
    public SAPooledUITable Grid;

    private ShopCategory category;
    private BaseDialog topDialog;
    private UserTimelines timelines;
    private Coroutine liveUpdateCoroutine;
    private InShopContext Context;
    /// <summary>
    /// Set once in Setup when the category contains any chest item. It turns on the time-limited
    /// chest rows and the shop limit title.
    /// </summary>
    bool chestDialog;
    [SerializeField] UILabel shopLimitTitle;

    /// <summary>
    /// Must be called before anything else, because Refresh reads category and topDialog. The
    /// subscriptions made here are undone in OnDestroy.
    /// </summary>
    public void Setup(BaseDialog topDialog, ShopCategory category)
    {
        this.topDialog = topDialog;
        this.category = category;

        this.timelines = Session.Instance.Profile.Timelines;
        this.timelines.Updated += Refresh;
        Config.LiveHandle.ConfigChanged += Refresh;

        var chestItem = ConfigUtils.GetFirstItemMeetingCondition (category, item => item.chest != null);
        if (chestItem != null) {
            chestDialog = true;
        }

        Refresh();
    }

    void OnDestroy()
    {
        if (timelines != null) {
            timelines.Updated -= Refresh;
        }
        Config.LiveHandle.ConfigChanged -= Refresh;

        RemoveContext();
    }

    /// <summary>
    /// An item is checked only by the first id it has set: building, then bundle, then timeline. A
    /// bundle item needs IAPs enabled and a SKU with a resolved Google Play id. A timeline item
    /// needs an in-progress timeline that has a bundle. An item with none of these ids passes.
    /// </summary>
    private bool IsItemOk(ShopCategoryItem item)
    {
        bool ok = true;
        if (! string.IsNullOrEmpty(item.building_id)) {
            ok = item.building != null && !(EntityTemplateCommonUtils.GetTags(item.building).Contains("hidden"));
        }
        else if (! string.IsNullOrEmpty(item.inAppPurchaseBundle_id)) {
            ok = (! ConfigUtils.Resolve(Config.Shared.feature.disableIAPs)
                && item.inAppPurchaseBundle != null
                && item.inAppPurchaseBundle.sku != null
                && ! string.IsNullOrEmpty(ConfigUtils.Resolve(item.inAppPurchaseBundle.sku.googlePlaySku)));
        }
        else if (! string.IsNullOrEmpty(item.inAppPurchaseTimeline_id)) {
            UserTimeline tl = Session.Instance.Profile.Timelines.GetTimelineById(item.inAppPurchaseTimeline_id);
            ok = (! ConfigUtils.Resolve(Config.Shared.feature.disableIAPs)
                && tl != null
                && tl.Bundle != null
                && tl.StepStatus == TimelineStatusTO.Status.IN_PROGRESS);
        }
        return ok;
    }

    /// <summary>
    /// Rebuilds the row list from scratch on every call and also sends an "app.view" event each
    /// time.
    /// </summary>
    public void Refresh()
    {
        if (!this) {
            return; //hack to avoid update triggered after VelsaVexDialogItem.OnDestroy()
        }

        Analytics.TrackEvent("app.view", new Dictionary<string, string> { { "app_funnel_page", "shop_category_" + category.id } } );

        if (Dialog) {
            Dialog.Title = Lang.Tran(category.name ?? category.id);
        }

        var groupItems = new List<ShopCategoryGroupItem>();

        if (chestDialog) {
            if(LiveConfigHandle.TimeLimitedChestsEnabled) {
                var timeLimitedEnabled = Config.LiveHandle.GetChestsToShow(Config.Shared);
                foreach (var itemTimeLimited in timeLimitedEnabled) {
                    groupItems.Add(CreateSCGIForShopChestItem(itemTimeLimited));
                }
            }
            // The title is replaced only when the "shopLimit" config enables it, and an empty
            // translation clears the label.
            if (Config.Shared.GetYodo1ConfigById("shopLimit").AllEnable&& Config.Shared.GetYodo1ConfigById("shopLimit").isText1Show)
            {
                string MyTran = Lang.Tran(Config.Shared.GetYodo1ConfigById("shopLimit").Text1);
                shopLimitTitle.text = Yodo1.Utils.IsEmptyStringOrNull(MyTran) ? string.Empty : MyTran;
            }
        }

        // A group row is kept only if every one of its items passes IsItemOk; one failing item
        // drops the whole group.
        foreach(ShopCategoryGroupItem groupItem in category.groupItems)
        {
            bool ok = true;
            foreach (var item in groupItem.items) {
                if (! IsItemOk(item)) {
                    ok = false;
                    break;
                }
            }
            if (ok) {
                groupItems.Add(groupItem);
            }
        }

        // Loose items that pass are each wrapped in a one-item group so the grid handles a single
        // row type.
        foreach(ShopCategoryItem item in category.items)
        {
            if(IsItemOk(item))
                groupItems.Add(CreateSCGIForItem(item));
        }

        {
            // True when no row contains a bundle or timeline item. Live time-limited bundles are
            // added only in that case.
            bool hasNoShopRowAlready = groupItems.Find(x =>
                Array.Find(x.items, y => !string.IsNullOrEmpty(y.inAppPurchaseBundle_id) || !string.IsNullOrEmpty(y.inAppPurchaseTimeline_id)) != null) == null;

            {
                if (hasNoShopRowAlready &&
                    LiveConfigHandle.TimeLimitedBundlesEnabled &&
                    !ConfigUtils.Resolve (Config.Shared.feature.disableIAPs)) {
                    var timeLimitedBundles = Config.LiveHandle.GetBundlesToShow (Config.Shared);
                    if (timeLimitedBundles != null) {
                        // Normal time-limited bundles go to the top of the list. The second
                        // GetBundlesToShow call (with true) appends debug rows only for ids that
                        // are not already present.
                        groupItems.InsertRange (0, timeLimitedBundles.Select ((b) => CreateSCGIForTimeLimitedBundle (b.id, false)));
                    }

                    timeLimitedBundles = Config.LiveHandle.GetBundlesToShow (Config.Shared, true);
                    if (timeLimitedBundles != null) {
                        foreach (var bundle in timeLimitedBundles) {
                            if (!string.IsNullOrEmpty (bundle.id) && groupItems.Find (b => ArrayUtils.Find (b.items, c => c.timeLimitedBundleId == bundle.id) != null) == null) {
                                groupItems.Add (CreateSCGIForTimeLimitedBundle (bundle.id, true));
                            }
                        }
                    }
                }

                var user = Session.Instance.Profile;
                var ctx = new RequirementContext (user);

                // Walking backwards, a building that fails for a reason other than cost is moved
                // to the bottom, and earlier moves stay below it. With [A,B,C] where C and B fail:
                // C is removed and reinserted at index 2; then B is removed and inserted at 2-1=1,
                // giving [A,B,C] with B and C at the bottom.
                int currentDownIdx = 0;
                // Sort the list so unavailable buildings are at the very bottom
                for (int i = groupItems.Count - 1; i >= 0; --i) {
                    var groupItem = groupItems [i];

                    foreach (var item in groupItem.items) {
                        if (item.building != null) {
                            ctx.Target = item.building;
                            var result = Requirements.EvalBuilding (ctx);
                            if (!result.Passed && !result.IsCostRelatedRequirementOnly ()) {
                                groupItems.RemoveAt (i);
                                groupItems.Insert (groupItems.Count - currentDownIdx, groupItem);
                                currentDownIdx += 1;
                                break;
                            }
                        }
                        // Chests whose show requirements fail are removed entirely rather than
                        // moved down.
                        if (item.chest != null) {
                            var reqs = item.chest.showRequirements;
                            if (reqs != null) {
                                bool reqmntMet = Requirements.Eval (reqs);
                                if (!reqmntMet) {
                                    groupItems.RemoveAt (i);
                                    break;
                                }
                            }
                        }
                    }
                }

                if (Grid != null) {
                    Grid.KeepInvisible = true;
                    Grid.Populate<ShopCategoryGroupItem> ( (SAPooledUITable table, ShopCategoryGroupItem groupItem, int cellIndex) => {
                        // One-item groups default to ItemPrefab and larger groups to
                        // GroupItemPrefab. The first item's kind can replace this with a
                        // time-limited, timeline or debug-bundle prefab.
                        ShopCategoryDialogItem prefab = (groupItem.items.Length == 1 ? ItemPrefab : GroupItemPrefab);
                        ShopCategoryItem item = groupItem.items [0];
                        GameObject prefabAsset = null;
                        if (! string.IsNullOrEmpty (item.timeLimitedBundleId)) {
                            prefabAsset = ResourceLoader.Instance.Load (Config.UIConfig.timeLimitedBundleShopItem) as GameObject;
                        } else if (! string.IsNullOrEmpty (item.timeLimitedChestId)) {
                            prefabAsset = ResourceLoader.Instance.Load (Config.UIConfig.timeLimitedChestShopItem) as GameObject;
                        } else {
                            UserTimeline tl = Session.Instance.Profile.Timelines.GetTimelineById (item.inAppPurchaseTimeline_id);
                            if (tl != null && tl.Bundle != null) {
                                if (tl.Bundle.shopPrefab != null) {
                                    prefabAsset = ResourceLoader.Instance.Load (tl.Bundle.shopPrefab) as GameObject;
                                } else {
                                    prefabAsset = ResourceLoader.Instance.Load (Config.UIConfig.timeLimitedBundleShopItem) as GameObject;
                                }
                            } else if (item.debug && ! string.IsNullOrEmpty (item.inAppPurchaseBundle_id)) {
                                prefabAsset = ResourceLoader.Instance.Load (Config.UIConfig.timeLimitedBundleShopItem) as GameObject;
                            }
                        }
                        if (prefabAsset != null) {
                            prefab = prefabAsset.GetComponent<ShopCategoryDialogItem> ();
                        }
                        ShopCategoryDialogItem el = table.GetPooledInstance<ShopCategoryDialogItem> (prefab);
                        el.Setup (topDialog, groupItem);
                        // A row can ask for a rebuild of the whole list through OnRefresh.
                        el.OnRefresh += Refresh;
                        return el.gameObject;
                    }, groupItems);
                }

                // The context is re-pushed after every rebuild; ApplyContext first removes the old
                // one.
                ApplyContext (category);
            }
        }
    }

    protected override bool TrackEventsAutomatically { get { return false; }}

    protected override string GetTrackingAppFunnelPage()
    {
        return category == null ? "UNDETERMINED" : category.id;
    }

    /// <summary>
    /// Replaces any earlier InShopContext with one for this category. The context is removed again
    /// when the dialog closes.
    /// </summary>
    private void ApplyContext(ShopCategory category)
    {
        RemoveContext();
        this.Context = new InShopContext(Config.Root) {
            inShopCategory_id = category.id
        };
        Session.Instance.Context.PushContext(this.Context);
        this.Closed += (obj) => RemoveContext();
    }

    /// <summary>
    /// Removes this dialog's context from the session if one is present, then runs the base
    /// cleanup. It is safe to call more than once.
    /// </summary>
    protected override void RemoveContext()
    {
        if (this.Context != null) {
            Session.Instance.Context.RemoveContext(this.Context);
            this.Context = null;
        }
        base.RemoveContext();
    }

    public ShopCategory GetCategory()
    {
        return this.category;
    }

    /// <summary>
    /// Not blocking, unlike what the false return suggests for other dialogs.
    /// </summary>
    public override bool IsBlocking { get { return false; } }

    private ShopCategoryGroupItem CreateSCGIForBundle(string bundleId, bool makeDebug) {
        return new ShopCategoryGroupItem() {
            items = new ShopCategoryItem[] {
                new ShopCategoryItem { inAppPurchaseBundle_id = bundleId, debug=makeDebug }
            }
        };
    }

    /// <summary>
    /// Makes a one-item row that points only at a time-limited bundle id; debug marks rows added
    /// from the debug bundle list.
    /// </summary>
    private ShopCategoryGroupItem CreateSCGIForTimeLimitedBundle(string bundleId, bool makeDebug)
    {
        return new ShopCategoryGroupItem() {
            items = new ShopCategoryItem[] {
                new ShopCategoryItem { timeLimitedBundleId = bundleId, debug = makeDebug }
            }
        };
    }

    private ShopCategoryGroupItem CreateSCGIForItem(ShopCategoryItem item)
    {
        return new ShopCategoryGroupItem() {
            items = new ShopCategoryItem[] { item }
        };
    }

    private ShopCategoryGroupItem CreateSCGIForShopChestItem(TimeLimitedChest item)
    {
        return new ShopCategoryGroupItem()
        {
            items = new ShopCategoryItem[] {
                new ShopCategoryItem() { timeLimitedChestId = item.id }
            }
        };
    }
}
