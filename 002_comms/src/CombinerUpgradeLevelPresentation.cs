/*
 * Holds before-and-after health and damage for the level-up screen of one combiner. Setup reads
 * the level template at the current level and at one level lower, both at the current star rank. A
 * template that isn't found leaves its values unchanged, which is zero on a fresh instance.
 */
using com.torvinex.wolf.config;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;

public class CombinerUpgradeLevelPresentation : BasePresentation
{
    public CombinerUpgradeLevelPresentation ()
    {
    }

    public ICombiner combiner {get; private set;}
    public int previousHealth { get; private set; }
    public int newHealth { get; private set; }
    public float previousDamage { get; private set; }
    public float newDamage { get; private set; }
    public string upgradeLevelText { get; private set; }

    public void Setup (ICombiner combiner)
    {
        this.combiner = combiner;
        CombinerLevelTO teamTO = combiner.LevelTO;
        CombinerIdentity combinerIdentity = combiner.IdentityTemplate;
        // Without level data or an identity, only combiner is assigned and all stats and text stay
        // as before.
        if (teamTO != null && combinerIdentity != null)
        {
            CombinerLevelTemplate previousCombinerTemplate = CombinerUtils.GetLevelTemplate(
                combinerIdentity, teamTO.starRank, teamTO.level - 1);
            if (previousCombinerTemplate != null)
            {
                previousHealth = previousCombinerTemplate.hp;
                previousDamage = previousCombinerTemplate.damageMultiplier;
            }

            CombinerLevelTemplate newTeamTemplate = CombinerUtils.GetLevelTemplate(
                combinerIdentity, teamTO.starRank, teamTO.level);
            if (newTeamTemplate != null)
            {
                newHealth = newTeamTemplate.hp;
                newDamage = newTeamTemplate.damageMultiplier;
            }

            // The level is formatted with thousands separators before being passed to the
            // translation.
            upgradeLevelText = Lang.Tran (combinerIdentity.levelUpText, "CombinerLevel", StringUtils.AddCommasToNumber(teamTO.level), null);
        }
    }
}
