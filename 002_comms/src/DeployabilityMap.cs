/*
 * Computes, for each tile of a padded grid, whether troops may be deployed there, and answers
 * deploy queries through CanDeployAt. Regenerate finds the furthest building row, measured as x
 * plus the flipped y. It then fills the grid one diagonal at a time from the far edge inward, so
 * each tile's checks read neighbours already decided in the same pass. Tiles off the grid count as
 * open, which seeds the fill from the border. The grid is rebuilt once initial entities exist,
 * whenever a defending entity is removed, and when the editor's moving state changes.
 */
using System;
using System.Collections.Generic;

public class DeployabilityMap : TileWorldComponent
{
    /// <summary>
    /// Largest x + (height - y) over the far corners of alive buildings; reset to 0 on each
    /// regeneration, so it stays 0 with no alive buildings.
    /// </summary>
    private int lowestOccupiedRow = 0;
    private int width;
    private int height;
    private bool[][] squares;

    public DeployabilityMap()
    {
    }

    
    public override void SetWorld(TileWorld world)
    {
        base.SetWorld(world);
        // Eight tiles on every side: a 48-wide setup gives a 64-wide grid.
        int padding = 8;

        this.width = world.Setup.Width + padding + padding;
        this.height = world.Setup.Height + padding + padding;

        this.squares = new bool[this.width][];
        for (int i = 0; i < this.width; i++)
        {
            this.squares[i] = new bool[this.height];
        }
    }

    public override void InitialEntitiesPopulated()
    {
        Regenerate();
        World.DefensiveOwner.OwnedEntityRemoved += this.HandleEntityRemoved;
        if (World.Editor != null)
        {
            World.Editor.MovingChanged += this.HandleMovingChanged;
        }
    }

    private void HandleEntityRemoved(TileEntity entity)
    {
        this.Regenerate();
    }

    private void HandleMovingChanged(bool moving)
    {
        this.Regenerate();
    }

    void Regenerate()
    {
        // In edge-only mode the grid is left unfilled; CanDeployAt does not read it then.
        if (GameFeatures.Instance.Deploy_EdgesOnly) return;

        this.lowestOccupiedRow = 0;

        IEnumerable<EntityBuilding> buildingsIterator = World.Entities.IterateBuildings();
        foreach (EntityBuilding building in buildingsIterator)
        {
            if (building.Status.Alive)
            {   
                //Calculate the far bottom right corner rownumber
                TilePosition farCorner = building.Position.Tile;
                // Only the building's width is applied; y stays at the anchor tile's row.
                farCorner.x += building.Position.TileWidth - 1;
                TilePosition transCoord = this.TranslateCoords(farCorner.x, farCorner.y);
                if (transCoord.x + transCoord.y > this.lowestOccupiedRow)
                {
                    this.lowestOccupiedRow = transCoord.x + transCoord.y;
                }
            }
        }

        // Row r holds the tiles whose x + (height - y) equals r + 1, so higher rows (larger x,
        // smaller y) are filled first.
        int largestRow = height + width;
        for (int i = largestRow; i >= 0; i--)
        {
            CalculateDiagonalRow(i);
        }
    }

    private void CalculateDiagonalRow(int rowNumber)
    {
        //This will iterate the lower left entry to top right of the diagonal row
        for (int i = 0; i < width; i++)
        {
            // Example: height 64, row 70, i 10 gives y = 64 - 61 = 3, and 10 + (64 - 3) = 71,
            // which is row + 1.
            int y = height - (rowNumber - i + 1);

            //Is the height out of bounds?
            if (y < height && y >= 0)
            {
                this.squares[i][y] = this.IsTileValid(i, y);
            }
        }
    }

    private bool IsTileValid(int x, int y)
    {
        if (GameFeatures.Instance.Deploy_EdgesOnly)
            return false;

        //Is this tile ahead of the back line?
        if (!IsAheadOfBackLine(x, y))
        {
            return false;
        }

        //Does it have a clear path to the back line?
        if (!HasClearPath(x, y))
        {
            return false;
        }

        //Is there any building within 1 square range?
        bool ok = true;
        // Any targetable building in the 3x3 block around the tile rules it out; non-targetable
        // ones are ignored.
        Tiles.ForEachTileContainerInArea(x - 1, y - 1, x + 1, y + 1,
            delegate (TileContainer container)
            {
                TileEntity containedBuilding = container.GetContainedBuilding();

                ok &= containedBuilding == null || !containedBuilding.Targetable;
                return ok;
            });

        //Finally make a depth check
        if (ok)
            ok = PerformDepthCheck(x, y);

        return ok;
    }

    /// <summary>
    /// Counts consecutive tiles behind this one, stepping +x and -y, that pass DoDepthCheck. With
    /// Deploy_Depth 2, a third qualifying tile makes counter 3 and the result false. Every tile
    /// read lies on an already-filled row.
    /// </summary>
    private bool PerformDepthCheck(int x, int y)
    {
        //Check from the end of the line for the width specified
        int counter = 0;

        //make x and y coords point to same as after first iteration (to fix bug with wrong start position)
        x += 1;
        y -= 1;

        while (x >= 0 && x < width && y >= 0 && y < height)
        {
            if (!DoDepthCheck(x, y))
                break;

            counter++;
            x += 1;
            y -= 1;

            if (counter > GameFeatures.Instance.Deploy_Depth)
                break;
        }

        return counter <= GameFeatures.Instance.Deploy_Depth;
    }

    private bool DoDepthCheck(int x, int y)
    {
        //if current is filled it should not be checked
        return IsPositionClear(x, y) && (!IsPositionClear(x + 1, y + 1) || !IsPositionClear(x - 1, y - 1));
    }

    /// <summary>
    /// Needs the tile diagonally behind to be open, plus at least one of the two side tiles toward
    /// it. All three lie on filled rows, which spreads deployability inward from the border.
    /// </summary>
    private bool HasClearPath(int x, int y)
    {
        if (!IsPositionClear(x + 1, y - 1))
        {
            return false;
        }
        if (!IsPositionClear(x, y - 1) && !IsPositionClear(x + 1, y))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Open means off the grid or already marked deployable.
    /// </summary>
    private bool IsPositionClear(int x, int y)
    {
        TilePosition tile = new TilePosition(x, y);
        if (tile.x >= 0 && tile.x < width && tile.y >= 0 && tile.y < height &&
            !(this.squares[tile.x][tile.y]))
        {
            return false;
        }

        return true;
    }

    public bool CanDeployAt(int x, int y)
    {
        if (GameFeatures.Instance.Deploy_EdgesOnly)
        {
            //On the right, up direction
            if (y < 0 && Math.Abs(y) <= GameFeatures.Instance.Deploy_EdgeWidth && x >= height - GameFeatures.Instance.Deploy_EdgeLength - 8 - 8 && x <= height)
                return true;

            //On the left, down direction
            if (x >= World.Setup.Width && x - World.Setup.Width <= GameFeatures.Instance.Deploy_EdgeWidth && y >= 0 && y <= GameFeatures.Instance.Deploy_EdgeLength)
                return true;

            //Do we perhaps have an corner situation
            int compareBase = World.Setup.Width;

            // Example: Width 48, x 46, y -1 gives 48 - 46 - 1 = 1, allowed when
            // Deploy_EdgeCornerDist exceeds 1.
            int excessAmount = (compareBase - x + y);

            if (excessAmount < GameFeatures.Instance.Deploy_EdgeCornerDist)
            {
                return true;
            }

            return false;
        }

        if (GameFeatures.Instance.Deploy_DeployAnywhere)
        {
            // Cannot deploy onto walls.
            TileContainer container = Tiles.Get(x, y);
            if (container == null || container.GetWallSegment() != null)
                return false;

            return true;
        }

        return x >= 0 && y >= 0 && x < width && y < height && squares[x][y];
    }

    bool IsAheadOfBackLine(int x, int y)
    {
        TilePosition transCoord = this.TranslateCoords(x, y);
        // Example: lowestOccupiedRow 50 and Deploy_BackDepth 3 accept tiles whose translated sum
        // is 48 or more.
        return transCoord.x + transCoord.y > this.lowestOccupiedRow - GameFeatures.Instance.Deploy_BackDepth;
    }

    private TilePosition TranslateCoords(int x, int y)
    {
        return new TilePosition(x, this.height - y);
    }
}
