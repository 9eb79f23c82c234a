/*
 * Shows a health bar over a tracked tile entity while it is damaged. Create loads the prefab and
 * starts tracking, then Update colours and fills the bar from the entity's health ratio each frame
 * and destroys the overlay once health is full.
 */
using UnityEngine;

using System;

using com.torvinex.wolf.config;

public class RepairingOverlay : WorldTrackingUI
{
    [SerializeField]
    UISprite barForeground = null;
    [SerializeField]
    Color lowHealthColour;
    [SerializeField]
    Color highHealthColour;
    [SerializeField]
    float HighHealthThreshold;

	public static RepairingOverlay Create(TileEntity entity)
	{
        // Falls back to the baked shared config when the live config has no asset; with neither,
        // no overlay is created.
        var assetRes = Config.UIConfig.repairingOverlayUI ?? Config.SharedBaked.uiConfig.repairingOverlayUI;
        if (assetRes == null) { return null; }
		UnityEngine.Object prefab = ResourceLoader.Instance.Load(assetRes);
		if (prefab && WorldView.Current)
		{
			var ar = WorldView.Current.AddOverlayUiPrefab<RepairingOverlay>(prefab);
            if (ar != null)
            {
                ar.Track(entity);
            }
            else
            {
                Logger.Error(LogDomain.WorldRender, "Not RepairingOverlay.");
            }
			return ar;
		}

		return null;
	}

    void Update()
    {
        if (TrackingEntity != null)
        {
            // Float.Epsilon is tiny, so this is effectively exact equality: a ratio of 0.999 still
            // shows the bar.
            if (Mathf.Abs(TrackingEntity.Status.HealthRatio - 1.0f) < float.Epsilon)
            {
                Destroy(this.gameObject);
            }
            else
            {
                // A ratio strictly above the threshold uses the high colour; a ratio equal to it
                // uses the low colour.
                barForeground.color = TrackingEntity.Status.HealthRatio > HighHealthThreshold ? highHealthColour : lowHealthColour;
                barForeground.fillAmount = TrackingEntity.Status.HealthRatio;
            }
        }
    }
}
