/*
 * Builds the data for a view that lists the troops a combiner needs. Setup picks the star level to
 * check against and marks each required troop as newly unlocked, owned at that level, or still to
 * unlock. It then fills a translated progress status and the lab button state. HandleContinue
 * raises OnContinue, and HandleGoToCombinerLab raises CloseParent and opens the combiner lab
 * dialog.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;


public class CombinerMemberFoundPresentation : BasePresentation {

  public event Action OnContinue;
  public event Action CloseParent;

  public struct MemberTroop {
    public TroopUpgradePath troopUpgradePath;
    public bool isNewUnlock;
    public bool yetToUnlock;
  }

  public ICombiner Combiner { get; private set; }

  public MemberTroop[] Members { get; private set; }

  public string Status { get; private set; }


  public string GoToLabButtonText { get; private set; }
  public bool GoToCombinerLabButton { get; private set; }
  public bool GoToCombinerLabDisabled { get; private set; }

  public override ClientFeatureFlags.ClientFeatureType? GetFeatureFlag() {
    return ClientFeatureFlags.ClientFeatureType.Combiners;
  }

  public void Setup(ICombiner combiner, TroopUpgradePath justUnlockedUpgradePath) {
    Combiner = combiner;
    var troopIdentity = combiner.IdentityTemplate;
    // A locked combiner is checked against its own star template, an unlocked one against its next
    // star level. With no template the minimum is 0 stars, so any current upgrade path passes.
    var starLevelTemplate = !combiner.Unlocked() ? combiner.StarTemplate : combiner.GetNextStarLevelTemplate();
    var botMinStars = starLevelTemplate != null ? starLevelTemplate.stars : 0;

    Members = Array.ConvertAll(combiner.IdentityTemplate.requiredTroopIdentities, ti => {
      var memberTroop = new MemberTroop();
      // The just-unlocked path takes the place of the stored path for its identity, with no star
      // check.
      if (justUnlockedUpgradePath != null && justUnlockedUpgradePath.troopIdentity_id == ti.id) {
        memberTroop.troopUpgradePath = justUnlockedUpgradePath;
        memberTroop.isNewUnlock = true;
      } else {
        TroopUpgradePath upgradePath = Combiner.GetCurrentTroopUpgradePath(ti);
        if (upgradePath != null && upgradePath.troopStars >= botMinStars) {
          memberTroop.troopUpgradePath = upgradePath;
        } else {
          // A troop with no path, or one below the star minimum, shows the minimum path for that
          // star count and is flagged yetToUnlock.
          memberTroop.troopUpgradePath = TroopUtils.GetMinimumUpgradePath(ti, botMinStars);
          memberTroop.yetToUnlock = true;
        }
        memberTroop.isNewUnlock = false;
      }

      return memberTroop;
    });

    var statusResourceId = Combiner.IdentityTemplate.numOfNumBotsUnlocked;
    // For example, 3 of 5 required troops at the star minimum gives NumUnlocked "3" and
    // TotalToUnlock "5", with commas added for large numbers.
    var parameters = new Dictionary<string, string> {
      { "NumUnlocked", StringUtils.AddCommasToNumber(combiner.GetNumTroopsUnlocked(botMinStars)) },
      { "TotalToUnlock", StringUtils.AddCommasToNumber(combiner.IdentityTemplate.requiredTroopIdentities.Length) },
    };
    Status = Lang.Tran(statusResourceId, parameters);

    // This flag is set only when the unlocked count reaches the number of required troops. The
    // button is marked disabled, with build-lab text, when the world has no combiner lab.
    GoToCombinerLabButton = combiner.GetNumTroopsUnlocked(botMinStars) >= combiner.IdentityTemplate.requiredTroopIdentities.Length;
    GoToCombinerLabDisabled = !UserProfile.World.Entities.HasCombinerLab();
    GoToLabButtonText = GoToCombinerLabDisabled ? Lang.Tran("combinernewbotalert-buildlab") : Lang.Tran("combinernewbotalert-gotolab");
  }

  public void HandleGoToCombinerLab() {
    if (CloseParent != null) {
      CloseParent();
    }
    UserSession.Scenes.ShowCombinerLabDialog();
  }

  public void HandleContinue() {
    if (OnContinue != null) {
      OnContinue();
    }
  }
}
