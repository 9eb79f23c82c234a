/*
 * Fills a result screen from a CombinerMemberFoundPresentation. Setup writes the status text,
 * picks a portrait template, wires the buttons to the model's handlers and shows one item per
 * member. Each serialized reference is checked before use, so a prefab may leave any of them
 * empty. Only one of the two button holders is active, chosen by GoToCombinerLabButton.
 */
using UnityEngine;

public class CombinerMemberFound : MonoBehaviour, IPresentationView<CombinerMemberFoundPresentation>
{
  [SerializeField]
  private UILabel statusLabel;

  [SerializeField]
  private PortraitPanelSymbol combinerPortrait;

  [SerializeField]
  private CombinerMemberItem[] combinerMembers;

  [SerializeField]
  private GameObject singleButton;

  [SerializeField]
  private ButtonSymbol singleContinueButton;

  [SerializeField]
  private GameObject doubleButton;

  [SerializeField]
  private ButtonSymbol doubleContinueButton;

  [SerializeField]
  private ButtonSymbol goToLabButton;

  public void Setup(CombinerMemberFoundPresentation presentationModel)
  {
    if (statusLabel)
    {
      statusLabel.text = presentationModel.Status;
    }

    if (combinerPortrait != null)
    {
      ICombiner combiner = presentationModel.Combiner;
      var identity = combiner.IdentityTemplate;
      // A combiner that is not yet unlocked shows its current star template. An unlocked one
      // previews the next star level instead.
      var starLevel = combiner.UnlockStatus != Combiner.UnlockState.Unlocked ? combiner.StarTemplate : combiner.GetNextStarLevelTemplate();
      var lowestLevel = CombinerUtils.GetLowestLevelTemplate(identity, starLevel);
      combinerPortrait.SetTemplate(lowestLevel);
    }

    SetupButtons(presentationModel);
    SetupMemberPortraits(presentationModel);
  }

  private void SetupButtons(CombinerMemberFoundPresentation presentationModel)
  {
    if (goToLabButton)
    {
      // Both continue buttons route to HandleContinue. The lab button alone calls
      // HandleGoToCombinerLab, and it can be shown while disabled.
      goToLabButton.ResetOnClick((sym) => { presentationModel.HandleGoToCombinerLab(); });
      goToLabButton.SetText(presentationModel.GoToLabButtonText);
      if (presentationModel.GoToCombinerLabDisabled)
      {
        goToLabButton.Disable();
      }
      else
      {
        goToLabButton.Enable();
      }
    }

    if (singleContinueButton)
    {
      singleContinueButton.ResetOnClick((sym) => { presentationModel.HandleContinue(); });
    }

    if (doubleContinueButton)
    {
      doubleContinueButton.ResetOnClick((sym) => { presentationModel.HandleContinue(); });
    }

    // The two holders exclude each other: with GoToCombinerLabButton true only doubleButton is
    // active, otherwise only singleButton.
    GameObjectUtils.SetActiveIfExists(singleButton, !presentationModel.GoToCombinerLabButton);
    GameObjectUtils.SetActiveIfExists(doubleButton, presentationModel.GoToCombinerLabButton);
  }

  private void SetupMemberPortraits(CombinerMemberFoundPresentation presentationModel)
  {
    if (combinerMembers != null)
    {
      for (int i = 0; i < combinerMembers.Length; i++)
      {
        var item = combinerMembers[i];
        // Surplus items are hidden. For example, with 4 items and 2 members, items 2 and 3 become
        // inactive. Members beyond the item count get no item.
        var shouldBeActive = i < presentationModel.Members.Length;
        GameObjectUtils.SetActiveIfExists(item, shouldBeActive);
        if (shouldBeActive)
        {
          var member = presentationModel.Members[i];
          var level = TroopUtils.GetTroopLevel(member.troopUpgradePath, 1);
          item.Setup(level, member.yetToUnlock, member.isNewUnlock);
        }
      }
    }
  }
}
