/*
 * A dialog listing a building's variants. Show loads and adds the prefab, then Setup fills a
 * pooled table with one VariantInfo per variant. Clicking any entry queues a command to switch the
 * building to that variant and closes the dialog.
 */
using UnityEngine;

using comms;
using com.torvinex.wolf.config;


public class VariantSelectionDialog : BasicDialog
{
    [SerializeField] private VariantInfo gridPrefab = null;
    [SerializeField] private SAPooledUITable variantTable = null;

    public static VariantSelectionDialog Show(EntityBuilding building)
    {
        var dialogObj = ResourceLoader.Instance.Load<GameObject>(Config.UIConfig.variantSelectionDialog);
        var variantSelectionDialog = RootUI.AddDialogPrefab(dialogObj).GetComponent<VariantSelectionDialog>();

        variantSelectionDialog.Setup(building);

        return variantSelectionDialog;
    }

    private void Setup(EntityBuilding building)
    {
        // Refresh the grid
        if (variantTable && gridPrefab)
        {
            // Nothing is listed if either serialized reference is unset. Each row's ButtonSymbol
            // gets a click handler that captures that row's own variant.
            variantTable.Populate(gridPrefab, building.TemplateAsBuilding.variants, (VariantInfo ui, EntityVariantTemplate variant) =>
            {
                ui.Setup(variant);

                var btn = ui.GetComponent<ButtonSymbol>();
                btn.OnClick += (ButtonSymbol obj) => 
                {
                    SwitchBuildingVariantCommand.Enqueue(building, variant.name);

                    Close();
                };
            });
        }
    }

}
