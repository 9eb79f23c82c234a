/*
 * Shows a troop's star rating by toggling per-rating object lists, sizing and tinting a tiled star
 * sprite, and picking a border sprite. Both SetTroop overloads reduce to SetStars, passing 0 when
 * the upgrade path is missing. With Cumulative set, a rating shows every list up to it; otherwise
 * only its own list is shown. A locked state can replace the tint and the border.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class TroopStarComponent : MonoBehaviour {
	public List<GameObject> ShowOneStar;
	public List<GameObject> ShowTwoStar;
	public List<GameObject> ShowThreeStar;
	public List<GameObject> ShowFourStar;
	public List<GameObject> ShowFiveStar;

    public UISprite StarsTile;

	public Color[] AllStarColors;

	public string[] BorderSprites;
	public string LockedBorderSprite;
	public UISprite BorderSprite;

	public bool Cumulative;

    [Tooltip("Magenta = no greyed out colour")]
	public Color LockedColourOverride = Color.magenta;

	public void SetTroop(TroopUpgradePath path, bool isLocked = false) {
        if (path != null)
        {
            SetStars(path.troopStars, isLocked);
        }
        else {
            SetStars(0, isLocked);
        }
	}

	public void SetTroop(TroopTemplate troop, bool isLocked = false) {
	    if(troop != null && troop.troopUpgradePath != null)
        {
            SetStars(troop.troopUpgradePath.troopStars, isLocked);
        }
        else
        {
            SetStars(0, isLocked);
        }
	}

	public void SetStars(int stars, bool isLocked = false) {
		// First handle ALL the star objects
		if(Cumulative)
		{
			ProcessList(ShowOneStar, stars >= 1);
			ProcessList(ShowTwoStar, stars >= 2);
			ProcessList(ShowThreeStar, stars >= 3);
			ProcessList(ShowFourStar, stars >= 4);
			ProcessList(ShowFiveStar, stars >= 5);
		}
		else
		{
			ProcessList(ShowOneStar, stars == 1);
			ProcessList(ShowTwoStar, stars == 2);
			ProcessList(ShowThreeStar, stars == 3);
			ProcessList(ShowFourStar, stars == 4);
			ProcessList(ShowFiveStar, stars == 5);
		}

        if(StarsTile)
        {
            StarsTile.enabled = stars > 0;

			Color? newColour = null;
			// The locked override applies only when it is not magenta. Otherwise the colour comes
			// from stars - 1, clamped to the last entry, so 3 colours and 5 stars use index 2. If
			// neither applies, the tile keeps its colour.
			if (isLocked && LockedColourOverride != Color.magenta)
			{
				newColour = LockedColourOverride;
			}
			else if(AllStarColors != null && AllStarColors.Length > 0 && stars > 0)
			{
				var ix = Mathf.Min(AllStarColors.Length - 1, stars - 1);
				newColour = AllStarColors[ix];
			}

			if(newColour != null)
			{
                StarsTile.color = newColour.Value;
			}

            // The tile is one sprite wide per star. For example, a 20 px sprite with 3 stars gives
            // 60 px, and 0 stars gives width 0.
            StarsTile.width = StarsTile.GetAtlasSprite().width * stars;
        }

		if (BorderSprite)
		{
			if(isLocked && !string.IsNullOrEmpty(LockedBorderSprite))
			{
				BorderSprite.spriteName = LockedBorderSprite;
			}
			else if(BorderSprites != null && BorderSprites.Length > 0 && stars > 0)
			{
				// The same clamping picks the border. When not locked and at 0 stars, the border
				// is left unchanged.
				var ix = Mathf.Min(BorderSprites.Length - 1, stars - 1);
				BorderSprite.spriteName = BorderSprites[ix];
			}
		}
	}


	private void ProcessList(List<GameObject> objects, bool show) {
		// Nothing to care about - bye!
		if (objects == null)
		{
			return;
		}

		foreach (var o in objects)
		{
			// Skip null objects
			if (o == null)
			{
				continue;
			}

			// Null entries in a list are skipped rather than stopping the loop.
			o.SetActive(show);
		}
	}
}
