using System;
using com.torvinex.wolf.config;

/// <summary>
/// The two forms of a transforming unit (its main form and its alternative, a vehicle say). Views
/// hear of each change with the time the change takes.
/// </summary>
public class EntityFormChange : EntityComponent
{
	/// <summary>
	/// Template of the change, to alternative form or back, for a technique, for an entrance, and
	/// how long the change takes.
	/// </summary>
	public event Action<FormChangeTemplate, bool, bool, bool, float> ChangedForm;

	public bool InAltForm { get; private set; }

	/// <summary>
	/// Units whose entrance or technique names a change of form can transform.
	/// </summary>
	public bool CanChangeForm
	{
		get
		{
			EntranceTemplate entrance = TroopUtils.GetEntrance(Template);
			if (entrance != null && entrance.changeForm != null)
			{
				return true;
			}
			TechniqueTemplate technique = TemplateAsTroop != null ? EntityConfigUtils.GetTechnique(TemplateAsTroop) : null;
			return technique != null && technique.changeForm != null;
		}
	}

	public void ChangeForm(FormChangeTemplate template, bool toAltForm, bool forTechnique, bool forEntrance)
	{
		if (InAltForm == toAltForm)
		{
			return;
		}
		InAltForm = toAltForm;
		if (ChangedForm != null)
		{
			ChangedForm(template, toAltForm, forTechnique, forEntrance, GetDuration(toAltForm, forTechnique));
		}
	}

	private float GetDuration(bool toAltForm, bool hero)
	{
		TroopTemplate troop = TemplateAsTroop;
		if (troop == null || troop.troopUpgradePath == null || troop.troopUpgradePath.troopIdentity == null)
		{
			return 0f;
		}
		TroopIdentityTemplate identity = troop.troopUpgradePath.troopIdentity;
		if (toAltForm)
		{
			return hero ? identity.transformToAltHeroAnimationLength : identity.transformToAltAnimationLength;
		}
		return hero ? identity.transformToMainHeroAnimationLength : identity.transformToMainAnimationLength;
	}
}
