/*
 * Fills a technique panel with the icon, name, level and description, and greys the icon when
 * asked.
 */
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A technique: its icon, name, level and description; greyed out while not available.
/// </summary>
public class TechniqueInfo : MonoBehaviour
{
	public UIScalingSprite Icon;
	public UILabel NameLabel;
	public UILabel LevelLabel;
	public UILabel DescriptionLabel;

	public void Setup(TechniqueTemplate technique, int level, float damageMultiplier, bool greyedOut = false)
	{
		if (Icon)
		{
			// With no icon, the sprite keeps whatever it showed before.
			if (technique.icon != null)
			{
				ResourceLoader.Instance.LoadInto(Icon, technique.icon, true);
			}
			// Grayscale is applied or cleared on every call, so an icon greyed by an earlier Setup
			// is restored.
			if (greyedOut)
			{
				UIUtils.Grayscale(Icon);
			}
			else
			{
				UIUtils.CleanGrayscale(Icon);
			}
		}
		PopulateUtil.Populate(NameLabel, Lang.Tran(technique.name));
		PopulateUtil.Populate(LevelLabel, EntityConfigUtils.GetLevelString(level));
		string description = EntityStatDisplayUtils.TranslateDescription(technique, technique.GetTechniqueLevelTemplate(level));
		// Only a positive multiplier other than 1 adds a line; 1.5 is shown as 150.
		if (damageMultiplier > 0 && damageMultiplier != 1f)
		{
			description += "\n" + Lang.Tran("technique-damage-multiplier", "multiplier", StringUtils.AddCommasToNumber(damageMultiplier * 100f), "Damage [multiplier]%");
		}
		PopulateUtil.Populate(DescriptionLabel, description);
	}
}
