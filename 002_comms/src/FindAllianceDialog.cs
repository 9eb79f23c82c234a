/*
 * Shows a tabbed alliance-finding dialog whose recommended tab fetches alliance recommendations
 * from the server and fills a pooled table with one item per alliance. Awake subscribes to tab
 * changes and hides the loading indicator. Start then dispatches the default tab, so the list
 * loads on open when the recommended tab is the default. Each visit to that tab clears the table,
 * shows the loading indicator and sends a new request. The response callback hides the indicator
 * and populates the table.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FindAllianceDialog : BaseDialog
{
    [SerializeField]
    private SATabbedUI tab;

    [SerializeField]
    private int recommendedTabIndex;

    [SerializeField]
    private SAPooledUITable recommendedGrid;

    [SerializeField]
    private AllianceRecommendedItem recommendedItemPrefab;

    [SerializeField]
    private GameObject loadingRecommendedPrefab;

    public static void Show()
    {
        // Uses the shared config's prefab reference, falling back to the baked config when the
        // shared one is null.
        com.torvinex.wolf.config.UnityAsset asset = Config.Shared.uiConfig.findAllianceDialog ?? Config.SharedBaked.uiConfig.findAllianceDialog;
        RootUI.AddDialogPrefab(ResourceLoader.Instance.Load(asset));
    }

    void Awake()
    {
        tab.TabChanged += DispatchTabIndex;
        GameObjectUtils.SetActiveIfExists(loadingRecommendedPrefab, false);
    }

    protected override void Start()
    {
        base.Start();
        DispatchTabIndex(tab.DefaultTabIndex);
    }

    void DispatchTabIndex(int index)
    {
        if (index == recommendedTabIndex)
        {
            RecommendedTabClicked();
        }
    }

    void RecommendedTabClicked()
    {
        // Clearing first keeps results from an earlier visit from mixing with the new response.
        recommendedGrid.RemoveAll();

        var cmd = new comms.GetAllianceRecommendationsCommand();
        GameObjectUtils.SetActiveIfExists(loadingRecommendedPrefab, true);

        cmd.Execute(response =>
        {
            var alliances = response.getAllianceRecommendations.alliances.ToList();
            PopulateWithRecommendedAlliances(alliances);
        }, null);
    }

    void PopulateWithRecommendedAlliances(List<com.torvinex.wolf.model.AllianceTO> alliances)
    {
        // The response can arrive after the dialog has been destroyed; Unity's destroyed-object
        // check stops the update then.
        if (!this)
        {
            return;
        }

        GameObjectUtils.SetActiveIfExists(loadingRecommendedPrefab, false);
        recommendedGrid.Populate(recommendedItemPrefab, alliances, (comp, model) =>
        {
            comp.Set(model);
        });
    }
}
