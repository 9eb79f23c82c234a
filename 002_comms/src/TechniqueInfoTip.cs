/*
 * Fills a two-label tip with either a troop's technique or the troop itself.
 */
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The battle tooltip of a troop or of the technique a troop on the field can use.
/// </summary>
public class TechniqueInfoTip : MonoBehaviour
{
	public UILabel NameLabel;
	public UILabel DescriptionLabel;

	public void SetTroop(TroopTemplate troop, bool showTechnique)
	{
		// A null troop leaves both labels as they were.
		if (troop == null)
		{
			return;
		}
		TechniqueTemplate technique = showTechnique ? troop.GetTechnique() : null;
		if (technique != null)
		{
			// Without a profile, the description is built for technique level 1.
			int level = Session.HasProfile ? Session.Instance.Profile.Troops.GetTechniqueLevelForTemplate(troop) : 1;
			PopulateUtil.Populate(NameLabel, Lang.Tran(technique.name));
			PopulateUtil.Populate(DescriptionLabel, EntityStatDisplayUtils.TranslateDescription(technique, technique.GetTechniqueLevelTemplate(level), troop));
		}
		else
		{
			// Used when showTechnique is false or the troop has no technique.
			PopulateUtil.Populate(NameLabel, Lang.Tran(EntityConfigUtils.GetName(troop)));
			PopulateUtil.Populate(DescriptionLabel, Lang.Tran(EntityConfigUtils.GetDesc(troop)));
		}
	}

	public void SetTroopTechnique(TileEntity entity)
	{
		// A null entity, or one without a troop template, changes nothing.
		SetTroop(entity == null ? null : entity.TemplateAsTroop, true);
	}
}
