/*
 * Three sub-panels of the combiner upgrade dialog, each filling its widgets from one presentation
 * model and skipping any widget left unassigned. The rank-up panel shows a single new technique.
 * The unlock panel shows a list of techniques. The level panel shows before and after health and
 * damage as comma-grouped numbers. In both rank-up and unlock panels, techniques are shown at
 * level 1 with the model's damage multiplier.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class CombinerRankUp : MonoBehaviour, IPresentationView<CombinerRankUpPresentation>
{
    [SerializeField]
    private PortraitPanelSymbol combinerPortrait;
    [SerializeField]
    private TechniqueInfo techniqueInfo;
    [SerializeField]
    private UILabel rankUpText;

    public void Setup(CombinerRankUpPresentation presentationModel)
    {
        if (combinerPortrait)
        {
            combinerPortrait.SetTemplate(presentationModel.combiner);
        }
        // With no new technique in the model, the technique widget is left as it was.
        if (techniqueInfo && presentationModel.newTechnique != null)
        {
            techniqueInfo.Setup(presentationModel.newTechnique, 1, presentationModel.damageMultiplier);
        }
        if (rankUpText)
        {
            rankUpText.text = presentationModel.rankUpText;
        }
    }
}

public class CombinerUnlock : MonoBehaviour, IPresentationView<CombinerUnlockPresentation>
{
    [SerializeField]
    private PortraitPanelSymbol combinerPortrait;
    [SerializeField]
    private TechniqueInfo[] techniqueInfos;
    [SerializeField]
    private UILabel unlockText;

    public void Setup(CombinerUnlockPresentation presentationModel)
    {
        if (combinerPortrait)
        {
            combinerPortrait.SetTemplate(presentationModel.combiner);
        }
        var techniques = presentationModel.techniques;
        // When techniques is null, every slot keeps its previous visibility. Otherwise slot i
        // shows only while i is below the technique count. For example, 3 slots and 2 techniques
        // show slots 0 and 1 and hide slot 2. Techniques beyond the slot count are not displayed.
        if (techniques != null)
        {
            for (int i = 0; i < techniqueInfos.Length; i++)
            {
                TechniqueInfo techniqueInfo = techniqueInfos[i];
                bool infoActive = i < techniques.Length;
                GameObjectUtils.SetActiveIfExists(techniqueInfos[i], infoActive);

                // The Unity null check skips slots left unassigned in the inspector.
                if (infoActive && techniqueInfos[i])
                {
                    techniqueInfo.Setup(techniques[i], 1, presentationModel.damageMultiplier);
                }
            }
        }
        if (unlockText)
        {
            unlockText.text = presentationModel.unlockText;
        }
    }
}

public class CombinerUpgradeLevel : MonoBehaviour, IPresentationView<CombinerUpgradeLevelPresentation>
{
    [SerializeField]
    private PortraitPanelSymbol combinerPortrait;
    [SerializeField]
    private UILabel previousHealth;
    [SerializeField]
    private UILabel newHealth;
    [SerializeField]
    private UILabel previousDamage;
    [SerializeField]
    private UILabel newDamage;
    [SerializeField]
    private UILabel bodyText;

    /// <summary>
    /// Each label is written independently, so unassigned labels simply stay empty or unchanged.
    /// </summary>
    public void Setup(CombinerUpgradeLevelPresentation presentationModel)
    {
        if(combinerPortrait)
        {
            combinerPortrait.SetTemplate(presentationModel.combiner);
        }
        if(previousHealth)
        {
            previousHealth.text = StringUtils.AddCommasToNumber(presentationModel.previousHealth);
        }
        if(newHealth)
        {
            newHealth.text = StringUtils.AddCommasToNumber(presentationModel.newHealth);
        }
        if(previousDamage)
        {
            previousDamage.text = StringUtils.AddCommasToNumber(presentationModel.previousDamage);
        }
        if(newDamage)
        {
            newDamage.text = StringUtils.AddCommasToNumber(presentationModel.newDamage);
        }
        if (bodyText)
        {
            bodyText.text = presentationModel.upgradeLevelText;
        }
    }
}
