/*
 * Puts a Texture2D on a Renderer's material as its main texture, and reports that it should be
 * destroyed once the renderer still exists but shows some other texture.
 */
using UnityEngine;

public class AutoReleaseTexture : GenericAutoRelease<Texture2D, Renderer>
{
    protected override void SetOnContainer (Renderer container, Texture2D resource)
    {
        container.material.mainTexture = resource;
    }

    protected override bool ShouldDestroy (Renderer container, Texture2D resource)
    {
        return (container && container.material.mainTexture != resource);
    }
}
