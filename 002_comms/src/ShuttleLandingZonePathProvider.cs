/*
 * Points a path editor at one landing zone of the canvas layout chosen by canvasLayoutConfigId.
 * landingPathTemplateId names the zone by its bounds, and editMode chooses whether its launch path
 * or its holding-to-land path is edited. GetPath and FixPosition both find the zone through
 * GetLandingPathTemplate, which repairs a stale id on the way.
 */
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;

[System.Serializable]
public class ShuttleLandingZonePathProvider : PathDescription.PathProvider
{
    [HideInInspector]
    public string landingPathTemplateId;

    public enum EditMode { Launch, HoldingToLand }
    public EditMode editMode;

    /// <summary>
    /// Finds the zone whose LandingPathId matches the stored id. When none matches, it falls back
    /// to the first zone and stores that zone's id, so later calls resolve directly; with no zones
    /// the result is null and the id becomes "?".
    /// </summary>
    public LandingPadTemplate GetLandingPathTemplate()
    {
        var canvas = Config.Shared.GetCanvasLayoutById(canvasLayoutConfigId);

        var selectedLandingPath = ArrayUtils.Find(canvas.landingZones, lz => ShuttleLandingZonePathProvider.LandingPathId(lz) == landingPathTemplateId);
        if (selectedLandingPath == null)
        {
            // Fix auto-generated path in template
            selectedLandingPath = canvas.landingZones.FirstOrDefault();
            landingPathTemplateId = LandingPathId(selectedLandingPath);
        }
        return selectedLandingPath;
    }

    public static string LandingPathId(LandingPadTemplate st)
    {
       // The id is the centre followed by the size: min (2,4) with size (6,2) gives "5,5 6x2". Any
       // missing part gives "?".
       return st == null || st.bounds == null || st.bounds.min == null || st.bounds.size == null ? "?"
         : st.bounds.min.x + st.bounds.size.x / 2f + "," + (st.bounds.min.y + st.bounds.size.y / 2f) + " " + st.bounds.size.x + "x" + st.bounds.size.y;
	}
    public override TimedPath GetPath()
    {
        TimedPath timedPath = null;
        LandingPadTemplate landingPathTemplate = GetLandingPathTemplate();
        if (landingPathTemplate != null)
        {
            // A missing or empty path is replaced inside the template itself, so the returned
            // object is the stored one and edits land in the config. The result is null when no
            // landing zone is found.
            switch(editMode)
            {
                case EditMode.Launch:
                    if (landingPathTemplate.launch == null || landingPathTemplate.launch.positions.Length == 0)
                    {
                        landingPathTemplate.launch = new TimedPath();
                    }
                    timedPath = landingPathTemplate.launch;
                    break;
                case EditMode.HoldingToLand:
                    if (landingPathTemplate.holdingToLand == null || landingPathTemplate.holdingToLand.positions.Length == 0)
                    {
                        landingPathTemplate.holdingToLand = new TimedPath();
                    }
                    timedPath = landingPathTemplate.holdingToLand;
                    break;
                default: break;
            }
        }

        return timedPath;
    }

    public override void FixPosition(Transform transform)
    {
        var lp = GetLandingPathTemplate();
        if(lp != null)
        {
            // Fix position to render in the center of the landing config being edited, in the view space
            var min = lp.bounds.min;
            var size = lp.bounds.size;
            if (min != null && size != null)
            {
                // Centres the transform on the zone's bounds after converting model coordinates to
                // view coordinates.
                transform.position = TileViewUtils.ModelToView(new Vector3(min.x + size.x * .5f, min.y + size.y * .5f, 0));
            }
        }
    }
}
