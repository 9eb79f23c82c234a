/*
 * Extends a wall selection in the editor. From the first selected entity's tile, it walks the four
 * axis directions over consecutive wall tiles and collects walls not yet selected. HasNext reports
 * whether any direction still offers one. Next returns the walls to add without changing
 * editor.Selections, and returns an empty list when nothing is selected or the first selection is
 * not a wall. The helpers read Selections[0] directly, so at least one selection must exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AutoMultiSelector
{
    public static bool HasNext(WorldEditor editor)
    {
        if (CanSelectWallInDirection(editor, 1, 0)) return true;
        if (CanSelectWallInDirection(editor, -1, 0)) return true;
        if (CanSelectWallInDirection(editor, 0, 1)) return true;
        if (CanSelectWallInDirection(editor, 0, -1)) return true;
        return false;
    }

    public static List<EntitySelectable> Next(WorldEditor editor)
    {
        List<EntitySelectable> newSelection = new List<EntitySelectable>();
        
        if( editor.Selections.Count == 0 )
        {
            return newSelection;
        }

        EntitySelectable first = editor.Selections[0];
        if (!EntityConfigUtils.IsWall(first.Template))
        {
            return newSelection;
        }

        SelectWallInDirection(editor, newSelection, 1, 0);
        SelectWallInDirection(editor, newSelection, -1, 0);
        SelectWallInDirection(editor, newSelection, 0, 1);
        SelectWallInDirection(editor, newSelection, 0, -1);

        return newSelection;
    }


    static bool CanSelectWallInDirection(WorldEditor editor, int x, int y)
    {
        EntitySelectable first = editor.Selections[0];
        TilePosition pos = first.Position.Tile;

        // The walk passes over already-selected walls and stops at the first tile without a wall.
        for (; ; )
        {
            pos.x += x;
            pos.y += y;

            TileEntity building = GetWall(editor, pos.x, pos.y);
            if (building != null)
            {
                if (!editor.Selections.Contains(building.Selectable))
                {
                    return true;
                }
            }
            else
            {
                break;
            }
        }
        return false;
    }

    static void SelectWallInDirection(WorldEditor editor, List<EntitySelectable> addedSelection, int x, int y)
    {
        EntitySelectable first = editor.Selections[0];
        TilePosition pos = first.Position.Tile;

        bool xIsZero = x == 0;
        // Starting at true lets the first new wall be added even when it has side branches.
        bool prevAll = true;

        for (; ; )
        {
            pos.x += x;
            pos.y += y;

            TileEntity scan = GetWall(editor, pos.x, pos.y);
            if (scan != null)
            {
                bool missingNeighbour = false;

                // Side walls are checked across the walk direction: y±1 when moving along x, x±1
                // when moving along y.
                if( !xIsZero )
                {
                    if ( GetWall( editor , pos.x, pos.y - 1 ) != null || GetWall( editor, pos.x, pos.y + 1) != null )
                    {
                        missingNeighbour = true;
                    }
                }

                if( xIsZero )
                {
                    if (GetWall(editor, pos.x + 1, pos.y) != null || GetWall(editor, pos.x - 1, pos.y) != null)
                    {
                        missingNeighbour = true;
                    }
                }

                if (!editor.Selections.Contains(scan.Selectable) && !addedSelection.Contains(scan.Selectable))
                {
                    // Always add "joints"
                    // If prev one and this one can swell test if this one can swell
                    if ( missingNeighbour && !prevAll )
                    {
                        break;
                    }

                    addedSelection.Add(scan.Selectable);

                    prevAll = missingNeighbour;
                }
                else
                {
                    // Passing an already-selected wall resets the state, so a branch right after
                    // it is still taken.
                    prevAll = true;
                }
            }
            else
            {
                break;
            }
        }
    }


    static TileEntity GetWall(WorldEditor editor, int x, int y)
    {
        // A missing container, an empty tile or a non-wall building all give null, which ends a
        // walk.
        TileContainer container = editor.World.Tiles.GetBounded(x, y);
        if (container != null && container.GetContainedBuilding() != null)
        {
            TileEntity building = container.GetContainedBuilding();
            if (EntityConfigUtils.IsWall(building.Template))
            {
                return building;
            }
        }
        return null;
    }
}
