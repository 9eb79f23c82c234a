/*
 * Asks the player to confirm a diamond spend. ShouldShow decides from a configured threshold
 * whether a confirmation is needed. Show loads the configured prefab, adds it as a dialog and
 * fills in the formatted amount. ConfirmClicked records the choice in Confirmed before closing.
 */
using UnityEngine;

public class DiamondConfirmDialog : BaseDialog
{
    [SerializeField]
    UILabel textLabel;

    public bool Confirmed { get; private set; }

    public void ConfirmClicked()
    {
        ClearSelection();
        Confirmed = true;
        Close();
    }

    public static bool ShouldShow(int diamondAmount)
    {
        // A threshold of zero turns confirmation off. With a threshold of 500, an amount of 500
        // needs confirmation and 499 does not. A configured prefab is also required.
        uint minDiamondConfirmation = Config.Globals.minDiamondConfirmation;
        return minDiamondConfirmation > 0 && diamondAmount >= minDiamondConfirmation && Config.UIConfig.diamondConfirmDialog != null;
    }

    public static DiamondConfirmDialog Show(int diamondAmount)
    {
        Object prefab = ResourceLoader.Instance.Load(Config.UIConfig.diamondConfirmDialog);

        // If the prefab fails to load, null is returned, so callers must handle getting no dialog.
        if (prefab)
        {
            DiamondConfirmDialog d = RootUI.AddDialogPrefab<DiamondConfirmDialog>(prefab);
			if (d != null && d.textLabel != null)
            {
                d.textLabel.text = Lang.Tran(
                    "spend-diamond-confirm",
                    "amount", StringUtils.AddCommasToNumber(diamondAmount),
                    "Do you really want to spend [amount] Diamonds?");
            }

            return d;
        }

        return null;
    }
}
