/*
 * Follows a target transform at a fixed offset with a looping animation, and can play an out clip
 * before removing itself. The two public factories choose the targeted or targetable asset lists,
 * pick an asset by tile size and bind the instance with Target. Update keeps the overlay on its
 * target, restarts the loop, and destroys the overlay once hiding finishes or the target is gone.
 */
using UnityEngine;

using com.torvinex.wolf.config;

public class TargetedOverlay : MonoBehaviour
{
	public SpriteRenderer TargetSprite;
	public AnimationClip LoopClip;
	public AnimationClip OutClip;

	private Transform target;
	private Vector3 offset;
    private enum EOverlayMode { Targeted, Targetable };

	/// <summary>
	/// Set only by Hide and never cleared; once it is set, Update destroys the object when the out
	/// clip stops.
	/// </summary>
	public bool Hiding
	{
		get;
		private set;
	}

	public void Target(Transform target, Vector3 offset)
	{
		this.target = target;
		this.offset = offset;
		this.transform.position = target.position + offset;
	}

    void Update()
	{
		// When no clip is playing, a finished out clip ends the overlay; otherwise the loop clip
		// restarts, which also starts it the first time.
		if (GetComponent<Animation>() && !GetComponent<Animation>().isPlaying)
		{
			if (Hiding)
			{
				Destroy(gameObject);
				return;
			}
			if (LoopClip)
			{
				GetComponent<Animation>().Play(LoopClip.name);
			}
		}

		if (target)
		{
			transform.position = (target.position + offset);
		}
		else
		{
			// A destroyed or unset target removes the overlay at once, skipping any out clip.
			Destroy(gameObject);
		}
	}

	public void Hide()
	{
		// Repeated calls are ignored; without an out clip or an Animation component, the object is
		// destroyed immediately.
		if (!Hiding)
		{
			Hiding = true;
			if (OutClip && GetComponent<Animation>())
			{
				GetComponent<Animation>().Play(OutClip.name);
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}
	
	public static TargetedOverlay CreateForTargeted(Transform target, Vector3 offset, int tileSize, bool isTroop)
    {
        return Create(target, offset, tileSize, isTroop, EOverlayMode.Targeted);
    }
	
	public static TargetedOverlay CreateForTargetable(Transform target, Vector3 offset, int tileSize, bool isTroop)
    {
        return Create(target, offset, tileSize, isTroop, EOverlayMode.Targetable);
    }

    private static TargetedOverlay Create(Transform target, Vector3 offset, int tileSize, bool isTroop, EOverlayMode overlayMode)
    {
        UnityAsset[] assets = null;
        UnityAsset[] fallbackAssets = null;

        switch (overlayMode)
        {
            case EOverlayMode.Targeted:
                // The main list comes from the live config only for troops; for non-troops, both
                // lists are the baked ones.
                assets = isTroop ? Config.Shared.battleConfig.troopTargetedOverlays : Config.SharedBaked.battleConfig.targetedOverlays;
                fallbackAssets = isTroop ? Config.SharedBaked.battleConfig.troopTargetedOverlays : Config.SharedBaked.battleConfig.targetedOverlays;
                break;

            case EOverlayMode.Targetable:
                assets = isTroop ? Config.Shared.battleConfig.troopTargetableOverlays : Config.SharedBaked.battleConfig.targetableOverlays;
                fallbackAssets = isTroop ? Config.SharedBaked.battleConfig.troopTargetableOverlays : Config.SharedBaked.battleConfig.targetableOverlays;
                break;
        }

        TargetedOverlay overlay = null;

        if (assets != null && fallbackAssets != null)
        {
            // Tile size becomes a zero-based index, so tile size 2 picks element 1 from the main
            // or fallback list. Null is returned if either list is missing or nothing loads.
            UnityAsset asset = AppUtils.GetFromMainOrFallback(assets, fallbackAssets, tileSize - 1);
            if (asset != null)
            {
                overlay = ResourceLoader.Instance.LoadInto<TargetedOverlay>(null, asset, Vector3.zero);
                if (overlay != null)
                {
                    overlay.Target(target, offset);
                }
            }
        }

        return overlay;
    }
}
