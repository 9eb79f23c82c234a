/*
 * One row of the troop selector: shows the troop portrait and reports that troop through the given
 * callback when clicked.
 */
using System;

using UnityEngine;
using com.torvinex.wolf.config;

public class OutpostTroopSelectorItem : MonoBehaviour
{
    [SerializeField]
    ButtonSymbol Button;
    [SerializeField]
    PortraitPanelSymbol Portrait;

    public void Setup(TroopTemplate item, Action<TroopTemplate> onTroopSelected)
    {
        if (Portrait)
        {
            Portrait.SetTemplate(item);
        }
        if (Button)
        {
            // The callback is called without a null check, so callers must pass one.
            Button.ResetOnClick(sym=>onTroopSelected(item));
        }
    }
}
