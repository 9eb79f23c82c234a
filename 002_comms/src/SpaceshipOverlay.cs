/*
 * Places a clickable badge at a fixed model position that counts troops ready for their next
 * upgrade stage and opens the team screen when clicked. Start subscribes to the primary world
 * editor's edit-mode changes, hiding the badge while editing, and OnDestroy unsubscribes.
 * LateUpdate repositions and rescales the badge every frame.
 */
using UnityEngine;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class SpaceshipOverlay : MonoBehaviour
{
    public RoosterSymbol Rooster;

    WorldEditor wEditor;

    void Start()
    {
        var prime = TileWorld.Primary;
        if (prime != null && prime.Editor != null)
        {
            wEditor = prime.Editor;
            wEditor.EditModeChanged += HandleEditModeChanged;
            // Called once directly so the badge matches the current edit mode without waiting for
            // a change.
            HandleEditModeChanged(wEditor.EditMode);
        }

        var c = this.GetComponentInChildren<BoxCollider>();
        if (c)
        {
            // Clicks reach HandleClicked through a message component added to the first child
            // collider found; with no collider, the badge cannot be clicked.
            c.gameObject.AddComponent<ButtonSymbolMessage>().OnClickAction = HandleClicked;
        }
    }

    void OnEnable()
    {
        if (Rooster != null)
        {
            // Passes the counting method itself rather than a precomputed value.
            Rooster.SetRoosterFormula(RoosterFormula);
        }
    }

    /// <summary>
    /// Counts unlocked troops whose effective XP meets the XP required by the next level on their
    /// upgrade path: 120 XP against 100 required counts, 90 does not. Troops without a definition,
    /// path or next level are skipped, and the result is 0 without a profile or troop list.
    /// </summary>
    int RoosterFormula()
    {
        var prof = Session.Instance.Profile;
        if (prof != null)
        {
            var playerTroops = prof.Troops;
            if (playerTroops != null)
            {
                int upgradeCount = 0;
                foreach (var lvl in playerTroops.GetTroopLevels())
                {
                    var troopDef = Config.Shared.GetTroopById(lvl.troopId);
                    if (troopDef != null)
                    {
                        var path = troopDef.troopUpgradePath;
                        if (path != null && !lvl.IsLocked())
                        {
                            var nextStage = path.GetTroopLevel(troopDef.level + 1);
                            if (nextStage != null)
                            {
                                int curXp = lvl.GetEffectiveXp();
                                if (curXp >= nextStage.xpRequired) { upgradeCount++; }
                            }
                        }
                    }
                }
                return upgradeCount;
            }
        }
        return 0;
    }

    Vector3 GetPosition()
    {
        var pos = Config.Shared.uiConfig.canvasHudConfig.spaceshipButton;
        // The HUD config supplies x and y, and a fixed depth of 5 is used before converting to
        // view space.
        return TileViewUtils.ModelToView(new Vector3(pos.x,pos.y, 5.0f));
    }

    void LateUpdate()
    {
        UpdateTrack();
    }

    void UpdateTrack()
    {
        if (WorldView.Current != null)
        {
            this.transform.position = TileViewUtils.UIPositionFromWorldView(GetPosition(), this.transform);
            // Scale shrinks as the camera rises: a height of 40 gives 0.5 and a height of 10 gives
            // 2.
            this.transform.localScale = ((20.0f / WorldView.Current.Camera.CameraHeight) * Vector3.one);
        }
    }

    void HandleEditModeChanged(bool editMode)
    {
        // Unity's overloaded check on a destroyed object returns false, so an event that arrives
        // after destruction does nothing.
        if (this)  // Guard to prevent Destruction mis-fires.
        {
            this.gameObject.SetActive(!editMode);
        }
    }

    protected virtual void OnDestroy()
    {
        if (wEditor != null)
        {
            wEditor.EditModeChanged -= HandleEditModeChanged;
        }
    }

    public void HandleClicked()
    {
        Session.Instance.Scenes.GoToTeamScreen();
    }    
}
