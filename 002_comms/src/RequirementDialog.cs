/*
 * Builds a call-to-action dialog from a RequirementDialogData. Show loads the prefab named by
 * data.Dialog, adds it under RootUI and calls Setup. Setup fills the title and description, shows
 * or hides cost entries, picks a 3D model or a flat image, and decides which ButtonSymbol acts as
 * the call to action. The stored Callback gets true from CTAClicked and false from CloseClicked,
 * and is cleared after either. Two static helpers highlight a tile entity, but only at home land.
 */
using System;
using System.Dynamic;
using UnityEngine;

/// <summary>
/// A simple dialog used when users click CTAs
/// </summary>
public class RequirementDialog : BaseDialog
{
    [SerializeField]
    private UIScalingSprite image;
    [SerializeField]
    private SAUICameraWidget threeDimensionalImage;
    public ButtonSymbol Button;
    public UILabel DescLabel;
    public GameObject FreeTopup;
    public GameObject PaidTopup;
    public ResourceAmountSymbol[] ResourceCosts;

    /// <summary>
    /// Set from data.Callback in Setup and nulled after its first call, so a later close or click
    /// does not report again.
    /// </summary>
    public Action<bool> Callback;

    protected override void CloseClicked()
    {
        base.CloseClicked();

        ClearSelection();

        if (Callback != null)
        {
            Callback(false);
            Callback = null;
        }
    }

    public void CTAClicked()
    {
        Close();

        if (Callback != null)
        {
            Callback(true);
            Callback = null;
        }
    }

    public override void CloseFromEscKey()
    {
        // Routes Escape through the close-button path, so the callback receives false.
        CloseClicked();
    }

    public static RequirementDialog Show(RequirementDialogData data)
    {
        var loaded = ResourceLoader.Instance.Load(data.Dialog);
        var dialog = RootUI.AddDialogPrefab<RequirementDialog>(loaded);
        // AddDialogPrefab may return null; Setup is then skipped and the null goes back to the
        // caller.
        if (dialog != null)
        {
            dialog.Setup(data);            
        }
        return dialog;
    }

    private void Setup(RequirementDialogData data)
    {
        Dialog.Title = data.Title;
        DescLabel.text = data.Desc;
        Callback = data.Callback;
        // cta starts as the default Button and may be replaced below by a cost entry or a top-up
        // object; whichever holds it last is activated and labelled at the end.
        ButtonSymbol cta = Button;

        if (ResourceCosts != null)
        {
            if (data.ResourceCost != null)
            {
                foreach (var resourceAmount in ResourceCosts)
                {
                    if (!resourceAmount)
                        continue;
                    resourceAmount.gameObject.SetActive(true);
                    resourceAmount.SetCost(data.ResourceCost, false);

                    var resourceButton = resourceAmount.GetComponent<ButtonSymbol>();
                    if (resourceButton != null)
                    {
                        // Each cost entry that is itself a button hides the current cta and takes
                        // its place. With two such entries, the default Button and the first entry
                        // end hidden and the second is labelled.
                        if (cta) cta.gameObject.SetActive(false);
                        cta = resourceButton;
                        cta.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                foreach (var resourceAmount in ResourceCosts)
                    if (resourceAmount)
                        resourceAmount.gameObject.SetActive(false);
            }
        }

        if (threeDimensionalImage && data.buildingTemplate != null)
        {
            threeDimensionalImage.gameObject.SetActive(true);
            var prefab = FactionUtils.Resolve(data.buildingTemplate.factionPrefab, null) ?? EntityTemplateCommonUtils.GetPrefab(data.buildingTemplate, null);
            if (prefab != null)
            {
                ResourceLoader.Instance.LoadAsync(prefab.id, (UnityEngine.Object fullResultPrefab)=>
                {
                    var prefabGO = GameObject.Instantiate(fullResultPrefab as GameObject);
                    prefabGO.BroadcastMessage("PrepareForPortrait", data.buildingTemplate, SendMessageOptions.DontRequireReceiver);
                    PortraitPanelSymbol.ApplyThreeDimensionalMaterialOverrides(prefabGO, false, null);
                    // Portrait scale is 1 when the template has no upgrade path, otherwise the
                    // path's ui3DPortraitScale.
                    threeDimensionalImage.Setup(prefabGO, data.buildingTemplate.buildingUpgradePath == null ? 1f : data.buildingTemplate.buildingUpgradePath.ui3DPortraitScale, 1f);
                });
            }

            // The flat image is hidden whenever this branch runs, even if no prefab was found or
            // the async load has not finished.
            GameObjectUtils.SetActiveIfExists(image, false); 
        } else if (image)
        {
            // Precedence: an explicit imageAsset, then a portrait built from the building
            // template, else the image is hidden.
            if (data.imageAsset != null)
                ResourceLoader.Instance.LoadInto(image, data.imageAsset, true);
            else if (data.buildingTemplate != null)
                BuildingPortraitMaker.LoadInto(image, data.buildingTemplate);
            else
                image.gameObject.SetActive(false);

            GameObjectUtils.SetActiveIfExists(threeDimensionalImage, false);
        }
        

        // data.FreeTopup decides which of FreeTopup and PaidTopup is shown; the shown one, if it
        // carries a ButtonSymbol, overrides any cta chosen above.
        if (FreeTopup != null)
        {
            FreeTopup.SetActive(data.FreeTopup);
            if (data.FreeTopup && FreeTopup.GetComponent<ButtonSymbol>() != null)
            {
                cta = FreeTopup.GetComponent<ButtonSymbol>();
            }
        }
        if (PaidTopup != null)
        {
            PaidTopup.SetActive(!data.FreeTopup);
            if (!data.FreeTopup && PaidTopup.GetComponent<ButtonSymbol>() != null)
            {
                cta = PaidTopup.GetComponent<ButtonSymbol>();
            }
        }
        if (cta)
        {
            cta.gameObject.SetActive(true);
            // Falls back to the translated button-continue text when data.CTA is null or empty.
            cta.SetText(!string.IsNullOrEmpty(data.CTA) ? data.CTA : Lang.Tran("button-continue", "Continue"), 0, false);
        }
    }

    /// <summary>
    /// checks if we should show an arrow to a tile entity
    /// </summary>
    public static bool CanPointToWorldEntity()
    {
        return Session.Instance.Scenes.AtHomeLand(false);
    }

    /// <summary>
    /// arrow point to tile entity.
    /// </summary>
    public static void PointToWorldEntity(TileEntity entity)
    {
        if (CanPointToWorldEntity())
        {
            // Every dialog is closed first; the highlight lives with LifeLeft 3 while the camera
            // pans to the entity's center.
            RootUI.Instance.CloseAllDialogs();
            var animation = ActionHighlightOverlay.CreateForWorld(entity, Vector3.zero);
            animation.LifeLeft = 3;
            WorldView.Current.Camera.PanToPosition(entity.CenterPosition.x, entity.CenterPosition.y, -1, -1);
        }
    }
}
