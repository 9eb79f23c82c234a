/*
 * Lets the player either join an existing alliance, which opens the find dialog, or create one.
 * Start shows the configured creation cost. Creation only goes ahead when Requirements.Act reports
 * success, and this dialog is closed before the create dialog opens.
 */
using UnityEngine;

public class JoinAllianceDialog : BaseDialog
{
    [SerializeField]
    ResourceAmountSymbol CreatePrice;

    protected override void Start()
    {
        base.Start();
        if (CreatePrice != null)
        {
            CreatePrice.SetCost(Config.Shared.globals.allianceCreateCost);
        }
    }

    public void JoinClicked()
    {
        FindAllianceDialog.Show();
    }

    public void CreateClicked()
    {
        // check if player can afford to create
        Requirements.Act(Config.Shared.globals.allianceCreateCost, result =>
        {
            if (result.Success)
            {
                Close();
                CreateAllianceDialog.Show();
            }
        });
    }


    public static JoinAllianceDialog Show()
    {
        var prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.joinAllianceDialog) as GameObject;
        return RootUI.AddDialogPrefab<JoinAllianceDialog>(prefab);
    }
}
