/*
 * Dialog listing the troops that can be assigned to a given outpost. Show instantiates the dialog
 * prefab and stores the outpost and callback. Start then fills a pooled table from the profile's
 * available troops. Picking an item reports the troop and closes the dialog.
 */
using System;

using UnityEngine;
using com.torvinex.wolf.config;

public class OutpostTroopSelectorDialog : BaseDialog
{
    public OutpostTroopSelectorItem ItemPrefab;
    public SAPooledUITable Grid;

    Action<TroopTemplate> onTroopSelected;

    TroopAssignableBuilding outpost;

    protected override void Start()
    {
        base.Start();
        // Start runs after Show has returned, so outpost and onTroopSelected are already assigned
        // when the list is built.
        Populate();
    }

    void Populate()
    {
        var availableTroops = Session.Instance.Profile.Troops.GetTroopsAvailableForOutpost(outpost);

        Grid.Populate(ItemPrefab, availableTroops, (ui, item) =>
        {
            ui.Setup(item, troop =>
                {
                    if (onTroopSelected != null)
                    {
                        onTroopSelected(troop);
                    }
                    // Closes even when no callback was given, so a pick always ends the dialog.
                    Close();
                });
        });
    }

    /// <summary>
    /// The returned dialog is already populated with the chosen outpost and callback. Start runs
    /// later and builds the list.
    /// </summary>
    public static OutpostTroopSelectorDialog Show(TroopAssignableBuilding outpost, Action<TroopTemplate> onTroopSelected)
    {
        var prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.outpostTroopSelectorDialog);
        var dialogGO = RootUI.AddDialogPrefab(prefab);

        var dialog = dialogGO.GetComponent<OutpostTroopSelectorDialog>();
        dialog.onTroopSelected = onTroopSelected;
        dialog.outpost = outpost;
        return dialog;
    }
}
