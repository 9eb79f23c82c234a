/*
 * Drives one carousel slot that shows a chest reward as a draggable item or, when there is no
 * chest, an empty placeholder. Setup creates the item under fullContainer and subscribes to its
 * click and drag events. The shown count in `quantity` is lowered when a drag starts or a click
 * opens the chest, and raised again by Reclaim when a drag is released without being collected.
 * Clicking or collecting raises OnConfirmed. Clicking also checks CanOpen first, which falls back
 * to the root UI having no blocking dialog.
 */
using System;


using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class DraggableChestContainer : MonoBehaviour
{
    /// <summary>
    /// Prefab cloned by Setup for each new draggable item.
    /// </summary>
    [SerializeField]
    DraggableChestItem draggableItemPrefab;
    /// <summary>
    /// Current item instance, replaced on each Setup that receives a chest.
    /// </summary>
    public DraggableChestItem DraggableItem
    {
        get;
        private set;
    }
    [SerializeField]
    private PortraitPanelSymbol inactiveDisplay;
    [SerializeField]
    private UILabel quantityLabel;
    [SerializeField]
    private GameObject emptyContainer;
    [SerializeField]
    private GameObject fullContainer;
    private int quantity;
    /// <summary>
    /// Raised with the item when a click passes the open check or when a drag is released as
    /// collected.
    /// </summary>
    public System.Action<DraggableChestItem> OnConfirmed;
    private ChestReward chest = null;
    /// <summary>
    /// Optional open check for clicks. When it is null, ItemClicked allows opening only if RootUI
    /// reports no blocking dialog.
    /// </summary>
    public System.Func<bool> CanOpen;

    /// <summary>
    /// Any reward that is not a ChestReward, including null, clears `chest` and shows only the
    /// empty container. Item creation also needs fullContainer to be assigned.
    /// </summary>
    public void Setup(BaseReward chestReward, int quantity)
    {
        if (chestReward != null && chestReward is ChestReward)
        {
            this.chest = chestReward as ChestReward;
        }
        else
        {
            this.chest = null;
        }

        if (emptyContainer != null)
        {
            emptyContainer.SetActive(chest == null);
        }
        

        if (fullContainer != null)
        {
            fullContainer.SetActive(chest != null);
        }

        if (chest != null)
        {
            this.quantity = quantity;
            if (fullContainer != null)
            {
                // The old item is destroyed only while it is still parented to fullContainer,
                // which is where Reclaim puts a returned item.
                if (DraggableItem != null && DraggableItem.transform.parent == fullContainer.transform)
                {
                    Destroy(DraggableItem.gameObject);
                }

                GameObject itemPrefabObj = this.draggableItemPrefab.gameObject;
                // NGUITools.AddChild instantiates the prefab as a child of fullContainer.
                GameObject newItemObj = NGUITools.AddChild(fullContainer, itemPrefabObj);
                DraggableItem = newItemObj.GetComponent<DraggableChestItem>();
                DraggableItem.Setup(chestReward, quantity);
                DraggableItem.OnClicked += ItemClicked;
                DraggableItem.OnDragStarted += ItemDragStarted;
                DraggableItem.OnDragReleased += ItemDragReleased;

                if (inactiveDisplay)
                {
                    inactiveDisplay.SetTemplate(chestReward, quantity, true);
                }

                if (chest != null)
                {
                    HighlightKey highlightKey = HighlightsManager.SetHighlightKeyForObject(newItemObj, chest.chestId_id);
                }

                UpdateInactiveDisplay();

                PopulateUtil.Populate(quantityLabel, quantity);
            }
        }
    }

    void ItemDragStarted(DraggableChestItem item)
    {
        // The decrement happens before Populate reads the value, so starting a drag from 3 shows 2
        // at once.
        PopulateUtil.Populate(quantityLabel, quantity -= 1);
    }

    /// <summary>
    /// Any release that is not collected goes through Reclaim, which undoes the drag-start
    /// decrement.
    /// </summary>
    void ItemDragReleased(DraggableChestItem item, bool collected)
    {
        if (collected == true)
        {
            if (OnConfirmed != null)
            {
                OnConfirmed(item);
            }

            Destroy(DraggableItem.gameObject);

            UpdateInactiveDisplay();

            SetAvailable(false);

            // The decrement at drag start already lowered the shown count, so a confirmed drag
            // lowers it by one, e.g. 3 becomes 2.
            PopulateUtil.Populate(quantityLabel, quantity);
        }
        else
        {
            Reclaim();
        }
    }
    void ItemClicked(DraggableChestItem item)
    {
        // A click consumes one from the count, like a confirmed drag does. Unlike a drag, it first
        // asks whether opening is allowed.
        bool isOpenable = CanOpen == null ?
            !RootUI.Instance.HasBlockingDialog() :
            CanOpen();

        if (isOpenable)
        {
            if (OnConfirmed != null)
            {
                OnConfirmed(item);
            }

            PopulateUtil.Populate(quantityLabel, quantity -= 1);
        }
    }

    /// <summary>
    /// SetActive is called only when the wanted state differs from activeSelf.
    /// </summary>
    private void UpdateInactiveDisplay()
    {
        if (inactiveDisplay)
        {
            // show chest if there are none in inventory
            bool show = !IsDraggableActive();
            if (show != inactiveDisplay.gameObject.activeSelf)
            {
                inactiveDisplay.gameObject.SetActive(show);
            }
        }
    }

    private bool IsDraggableActive()
    {
        return false;
    }

    /// <summary>
    /// The inactive display and the draggable item are toggled opposite to each other, and either
    /// may be missing.
    /// </summary>
    public void SetAvailable(bool available)
    {
        GameObjectUtils.SetActiveIfExists(inactiveDisplay, !available);
        GameObjectUtils.SetActiveIfExists(DraggableItem, available);
    }

    void Reclaim()
    {
        // Restores the count lowered at drag start, e.g. 2 back to 3.
        PopulateUtil.Populate(quantityLabel, quantity += 1);
        DraggableItem.gameObject.SetActive(true);
        // Reparents to fullContainer, so the next Setup will destroy this item.
        DraggableItem.transform.parent = fullContainer.transform;
        // Tweens the item back to its local origin inside fullContainer over 0.25 seconds.
        TweenPosition.Begin(DraggableItem.gameObject, 0.25f, Vector3.zero);

    }

    /// <summary>
    /// Shows information about the current chest. The lookup by id falls back to a linear scan
    /// matching ClientChestTemplate.chest against the same id.
    /// </summary>
    public void InfoClicked()
    {
        if (chest != null)
        {
            ClientChestTemplate clientChest = Config.Shared.GetClientChestById(chest.chestId_id);
            if (clientChest == null)
            {
                foreach(ClientChestTemplate c in Config.Shared.clientChests)
                {
                    if(c.chest == chest.chestId_id)
                    {
                        clientChest = c;
                        break;
                    }
                }
            }
            if (clientChest != null)
            {
                // Chests with promoted troop upgrade paths open the contents dialog and return
                // early. The rest get a basic dialog with a faction-specific translated name and
                // description.
                if (clientChest.promotedTroopUpgradePaths != null && clientChest.promotedTroopUpgradePaths.Length > 0)
                {
                    CrystalContentsDialog.Show(clientChest);
                    return;
                }

                ChestFactionOverrides details = FactionUtils.CreateChestDetailsForFaction(clientChest);
                BasicDialog.Show(
                    Lang.Tran(details.name) + "\n\n" + Lang.Tran(details.descr));
            }
        }
    }
}
