using com.torvinex.wolf.config;

/// <summary>
/// An instance of a scene transition.
/// Don't reference components directly
/// Set all gameplay/asset aspects of scene transition
/// </summary>
public class SceneFlightPlan {
    /// <summary>
    /// Describes one end of a transition. World and Campaign stay null unless a caller sets them.
    /// </summary>
    public class SceneData {
        public SceneType Type;
        public TileWorld World;
        public CampaignGroup Campaign;
    }

    public SceneData From { get; private set; }
    public SceneData To { get; private set; }

    /// <summary>
    /// The old destination becomes the origin. To is always a new object, so callers can compare
    /// references to detect a newer plan.
    /// </summary>
    public void SwitchDestination(SceneType target) {
        From = To;
        To = new SceneData() { Type = target };
    }
}
