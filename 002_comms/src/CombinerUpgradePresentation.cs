/*
 * Prepares the combiner upgrade dialog. Setup creates one child presentation for the given mode
 * (rank up, unlock or level up), sets the matching translated state text, and marks the level-up
 * as viewed on the combiner. SetUpTroopCamera and Close move the background camera to the
 * troop-left position and back to the central one, when that background view exists.
 */
using com.torvinex.wolf.config;

public class CombinerUpgradePresentation : BasePresentation {

  public CombinerUpgradePresentation() { }

  public enum Mode {
    Unlocked,
    UpgradeLevel,
    RankUp,
  }

  /// <summary>
  /// Only the child that matches the mode passed to Setup is set; the other two stay null.
  /// </summary>
  public CombinerRankUpPresentation rankUp { get; private set; }
  public CombinerUpgradeLevelPresentation upgradeLevel { get; private set; }
  public CombinerUnlockPresentation unlock { get; private set; }
  public ICombiner combiner { get; private set; }
  public string CombinerStateText { get; private set; }
  /// <summary>
  /// Read from the combiner each time it is accessed, so Setup must run first.
  /// </summary>
  public int StarRating { get { return combiner.GetStarRating(); } }

  public override UnityAsset GetDialogAssetFromConfig(GameConfig config) { return config.uiConfig.combinerUpgradeDialog; }
  public override ClientFeatureFlags.ClientFeatureType? GetFeatureFlag() { return ClientFeatureFlags.ClientFeatureType.Combiners; }

  public void Setup(ICombiner combiner, Mode mode) {
    this.combiner = combiner;
    switch (mode) {
    case Mode.RankUp:
      rankUp = ViewFactory.Create<CombinerRankUpPresentation>();
      rankUp.Setup(combiner);
      CombinerStateText = Lang.Tran("combiner-rank-up", "Rank Up");
      break;
    case Mode.Unlocked:
      unlock = ViewFactory.Create<CombinerUnlockPresentation>();
      unlock.Setup(combiner);
      CombinerStateText = Lang.Tran("combiner-unlocked", "Unlocked");
      break;
    case Mode.UpgradeLevel:
      upgradeLevel = ViewFactory.Create<CombinerUpgradeLevelPresentation>();
      upgradeLevel.Setup(combiner);
      CombinerStateText = Lang.Tran("combiner-levelled-up", "Leveled Up");
      break;
    }

    // Runs for every mode. A mode value with no case still marks the level-up as viewed and leaves
    // the state text null.
    combiner.LevelUpViewed();
  }

  public void SetUpTroopCamera() {
    var troopLeftBackgroundView = DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance;
    if (troopLeftBackgroundView) {
      // Current positions are captured before the move to the troop-left view, which takes a
      // duration set in the game features.
      troopLeftBackgroundView.CaptureCameraPositions();
      troopLeftBackgroundView.AnimateToTroopLeftPosition(GameFeatures.Instance.UI_CombinerCombineCameraMoveDuration);
    }
  }

  public void Close() {
    var troopLeftBackgroundView = DialogBackgroundSceneView<TroopLeftAndCentralBackgroundView>.Instance;
    if (troopLeftBackgroundView) {
      // Returns the camera to the central position over a fixed half second.
      troopLeftBackgroundView.AnimateToCentralPosition(0.5f);
    }
  }
}
