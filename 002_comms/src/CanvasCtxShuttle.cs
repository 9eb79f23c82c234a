/*
 * Fills the shuttle building's context panel. It shows how many transformers the current level
 * holds, a bar comparing squad size with the next level, and the profile's squad count.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using com.torvinex.wolf.config;

public class CanvasCtxShuttle : CanvasContextBase
{
    public UILabel capacityLabel;
    public UILabel squadsLabel;
    public SimpleStatBarSymbol SquadSizeIncrease;

    public override void Populate(TileEntity entity)
    {
        base.Populate(entity);

        int size = GetSquadSize(buildingTemplate);

        if(capacityLabel != null)
        {
            capacityLabel.text = Lang.Tran("shuttle-ctx-capacity", new Dictionary<string, string>() {{ "count", string.Empty + size }}, "Holds [count] Transformers");
        }
        if(SquadSizeIncrease != null)
        {
            // -1 marks that there is no next level; the bar's secondary value is then hidden.
            int nextSize = -1;
            var nextLevel = EntityConfigUtils.FindNextLevel<BuildingTemplate>(buildingTemplate);
            if (nextLevel != null)
            {
                nextSize = GetSquadSize(nextLevel);
            }

            SquadSizeIncrease.Title = Lang.Tran("shuttle-ctx-squads-size", "Squad size");
            SquadSizeIncrease.DisplayedMainValue = size;
            
            SquadSizeIncrease.SetNextValueVisibility(nextSize > -1);
            if (nextSize > -1)
                SquadSizeIncrease.DisplayedSecondaryValue = nextSize;
        }

        if(squadsLabel != null)
        {
            // Falls back to 1 squad when no profile is loaded.
            int numSquads = 1;
            if (Session.HasProfile)
            {
                numSquads = Session.Instance.Profile.Squads.GetSquadCount();
            }

            squadsLabel.text = Lang.Tran("shuttle-ctx-squads", new Dictionary<string, string>() {{ "count", string.Empty + numSquads }}, "[count] Squads");
        }
    }

    /// <summary>
    /// Sums numSlots over the shuttles the given template provides, skipping null entries. For
    /// example, shuttles with 4 and 6 slots give 10. The result is 0 when the list is missing or
    /// empty.
    /// </summary>
    int GetSquadSize(BuildingTemplate building)
    {
        int squadSize = 0;
        //The buildingTemplate changes depening on the level so that's what we want to use here
        if (buildingTemplate != null)
        {
            var temp = building.providesShuttles;
            if(temp != null)
            {
                foreach (ShuttleTemplate t in temp)
                {
                    if(t != null)
                        squadSize += t.numSlots;
                }
            }
        }
        return squadSize;
    }

    public void ChangeClicked()
    {
        // Opens the troop selector with no preset selection.
        BattleSetupTroopSelector.Show(null, null, null, 0);
    }
}
