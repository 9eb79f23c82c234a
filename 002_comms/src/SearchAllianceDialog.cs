/*
 * Loads the alliance search dialog prefab and adds it to the root UI, returning null when loading
 * fails.
 */
using UnityEngine;

[RequireComponent(typeof (SearchAllianceUI))]
public class SearchAllianceDialog : BaseDialog
{
    public static SearchAllianceDialog Show()
    {
        Object prefab = ResourceLoader.Instance.Load(Config.UIConfig.searchAllianceDialog);
        if (prefab)
        {
            return RootUI.AddDialogPrefab<SearchAllianceDialog>(prefab);
        }
        return null;
    }
}
