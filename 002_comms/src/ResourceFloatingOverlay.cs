/*
 * Tracks a tile entity and plays a float-up animation of a resource amount above it; without a
 * symbol component it only tracks.
 */
using UnityEngine;

using com.torvinex.wolf.config;

public class ResourceFloatingOverlay : WorldTrackingUI
{
    [SerializeField]
    ResourceAmountSymbol resource = null;

    public void AnimateFor(TileEntity entity, ResourceType resType, int amount)
    {
        this.Track(entity);

        if (resource)
        {
            resource.Set(resType, amount);
            this.DoFloatUpAnimation(resource.transform);
        }
    }
}
