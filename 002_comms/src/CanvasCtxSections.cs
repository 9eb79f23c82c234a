/*
 * Upgrade context that switches between a main section and an upgrade page. The upgrade page is
 * either assigned or created from a prefab on first use. A building under construction goes
 * straight to the upgrade page. Otherwise the main section is shown, and the upgrade button swaps
 * to the upgrade page. Ended events from either child are forwarded so the whole context closes.
 * TryGoBack reverses the swap.
 */
using UnityEngine;

public class CanvasCtxSections : CanvasContextUpgrade
{
    [SerializeField] CanvasContextBase mainSection;
    [SerializeField] CanvasContextUpgrade upgradePrefab;

    [SerializeField] UIWidget upgradePageArea;
    [SerializeField] CanvasContextUpgrade upgradePage;
    [SerializeField] bool upgradeScreenIfBuilding = true;

    public override void Populate(TileEntity entity)
    {
        base.Populate(entity);

        // With the flag set, a building under construction has no main section to show, so the
        // upgrade page is the only view.
        if ((upgradeScreenIfBuilding && CurrentEntity.Building.BeingBuilt))
        {
            PopulateUpgradePage();
        }
        else if (mainSection)
        {
            if (upgradePage != null || upgradePrefab != null)
            {
                // With this feature enabled, a shuttle main section is replaced by the upgrade
                // page for good. The page becomes mainSection and the upgrade slot is cleared, so
                // later calls take the normal path with it.
                if (mainSection is CanvasCtxShuttle && ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.EmptyShuttleOnTroopSelect))
                {
                    PopulateUpgradePage();

                    mainSection = upgradePage;
                    upgradePage = null;
                    return;
                }
            }

            GameObjectUtils.SetActiveIfExists(mainSection, true);
            GameObjectUtils.SetActiveIfExists(upgradePage, false);
                
            // Removing before adding keeps a single subscription across repeated Populate calls.
            mainSection.Ended -= HandleEnded;
            mainSection.Ended += HandleEnded;
            mainSection.Populate(entity);

            if (upgradePage)
                upgradePage.gameObject.SetActive(false);
        }
    }

    void HandleEnded()
    {
        End();
    }

    /// <summary>
    /// Running work is handled by the base (skip or finish). Otherwise the click only opens the
    /// upgrade page rather than starting an upgrade.
    /// </summary>
    public override void UpgradeButtonClicked()
    {
        if (CurrentEntity.Building.WorkInProgress)
        {
            base.UpgradeButtonClicked();
        }
        else
        {
            PopulateUpgradePage();
        }
    }

    void PopulateUpgradePage()
    {
        GameObjectUtils.SetActiveIfExists(mainSection, false);
        GameObjectUtils.SetActiveIfExists(upgradePage, true);

        // The prefab is instantiated only once. The page is parented under upgradePageArea when
        // given, else under this object, and anchored to the area with zero offsets so it fills
        // it.
        if (!upgradePage && upgradePrefab)
        {
            GameObject parent = !upgradePageArea ? this.gameObject : upgradePageArea.gameObject;

            var uiGo = parent.AddChild(upgradePrefab.gameObject);
            upgradePage = uiGo.GetComponent<CanvasContextUpgrade>();
            
            if (upgradePageArea)
            {
                var uiWidget = uiGo.GetComponent<UIWidget>();
                if (uiWidget)
                {
                    uiWidget.SetAnchor(parent, 0, 0, 0, 0);
                }
            }
        }

        if (upgradePage)
        {
            upgradePage.Ended -= HandleEnded;
            upgradePage.Ended += HandleEnded;

            upgradePage.Populate(CurrentEntity);
        }
    }

    /// <summary>
    /// Returns true when it handled back by returning from the upgrade page to the main section.
    /// Returns false so the caller handles back otherwise, including when the upgrade page is the
    /// only view during construction.
    /// </summary>
    public override bool TryGoBack()
    {
        if (upgradePage && upgradePage.gameObject.activeSelf)
        {
            if (!upgradeScreenIfBuilding || CurrentEntity.Building.BeingBuilt == false)
            {
                GameObjectUtils.SetActiveIfExists(mainSection, true);
                GameObjectUtils.SetActiveIfExists(upgradePage, false);
                return true;
            }
        }
        return false;
    }
}
