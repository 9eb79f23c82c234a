/*
 * Groups one entity's stat display mode with effective adjustments; the multipliers start at 1 and
 * the health addend at 0.
 */
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.config;

public class EntityStatSettings
{
    public enum SubStateDisplayType
    {
        Unroll,
        ToolTip,
        Hide,
    }

    public EntityStatSettings.SubStateDisplayType SubstatDisplay;
    public TileEntity Entity;
    public float EffHealthAdd;
    public float EffDmgMulti = 1f;
    public float EffCastSpeedMulti = 1f;
    public float EffWalkSpeedMulti = 1f;
}
