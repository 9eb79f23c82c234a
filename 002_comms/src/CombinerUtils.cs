using com.torvinex.wolf.config;

/// <summary>
/// Lookups over the combiner config: an identity's level and star templates, the rival faction's
/// matching combiner, the sound of a deploy, and what unlocking, ranking up and activating a
/// combiner lab cost.
/// </summary>
public static class CombinerUtils
{
	public static CombinerLevelTemplate GetLowestLevelTemplate(CombinerIdentity identity)
	{
		return identity == null ? null : identity.GetLowestLevelTemplate();
	}

	/// <summary>
	/// The first level of the star rank; the lowest level overall when the rank is not given.
	/// </summary>
	public static CombinerLevelTemplate GetLowestLevelTemplate(CombinerIdentity identity, CombinerStarLevelTemplate starLevel)
	{
		if (identity == null)
		{
			return null;
		}
		if (starLevel == null)
		{
			return identity.GetLowestLevelTemplate();
		}
		CombinerLevelTemplate lowest = null;
		foreach (CombinerLevelTemplate template in Config.Shared.combinerLevelTemplates)
		{
			if (template != null && template.combiner_id == identity.id && template.stars == starLevel.stars && (lowest == null || template.level < lowest.level))
			{
				lowest = template;
			}
		}
		return lowest ?? identity.GetLowestLevelTemplate();
	}

	public static CombinerLevelTemplate GetLevelTemplate(CombinerIdentity identity, int stars, int level)
	{
		return identity == null ? null : identity.GetLevelTemplate(stars, level);
	}

	public static CombinerStarLevelTemplate GetStarLevelTemplate(CombinerLevelTemplate levelTemplate)
	{
		return levelTemplate == null ? null : levelTemplate.GetStarLevelTemplate();
	}

	public static CombinerStarLevelTemplate GetStarLevelTemplate(CombinerIdentity identity, int stars)
	{
		return identity == null ? null : identity.GetStarLevelTemplate(stars);
	}

	/// <summary>
	/// The star rank with the fewest stars.
	/// </summary>
	public static CombinerStarLevelTemplate GetMinStarLevelTemplate(CombinerIdentity identity)
	{
		CombinerStarLevelTemplate min = null;
		if (identity != null)
		{
			foreach (CombinerStarLevelTemplate starLevel in identity.starLevels)
			{
				if (starLevel != null && (min == null || starLevel.stars < min.stars))
				{
					min = starLevel;
				}
			}
		}
		return min;
	}

	/// <summary>
	/// The rival faction's combiner at the same stars and level (what the enemy fields against a
	/// player's combiner); the template itself when there is no rival.
	/// </summary>
	public static CombinerLevelTemplate GetRivalLevelTemplate(CombinerLevelTemplate template)
	{
		if (template == null || template.combiner == null)
		{
			return template;
		}
		CombinerIdentity rival = template.combiner.rivalCombinerIdentity;
		if (rival == null)
		{
			return template;
		}
		return rival.GetLevelTemplate(template.stars, template.level) ?? rival.GetLowestLevelTemplate() ?? template;
	}

	/// <summary>
	/// The sound a combiner's deploy plays: its identity's id, as for troops.
	/// </summary>
	public static string GetDeploySoundEvent(CombinerLevelTemplate template)
	{
		return template == null || template.combiner == null ? string.Empty : template.combiner.id;
	}

	/// <summary>
	/// The deploy sound's asset, by the identity's id.
	/// </summary>
	public static UnityAsset GetCombinerDepolySFXAsset(string identityId)
	{
		return new UnityAsset { id = "Audio/Combiners/" + identityId + "_deploy" };
	}

	/// <summary>
	/// What activating the lab takes, as a cap button shows it: the amount of the first cost's
	/// resource the player has, then the cost.
	/// </summary>
	public static Resource[] ActivationResources(CombinerActivationTemplate activation)
	{
		if (activation == null || activation.costs == null || activation.costs.Length == 0)
		{
			return null;
		}
		Resource cost = activation.costs[0];
		int have = Session.HasProfile ? Session.Instance.Profile.Resources.Get(cost.type) : 0;
		return new[] { ConfigUtils.CreateResource(cost.type, have), cost };
	}

	/// <summary>
	/// What starting the combiner's unlock requires: its unlock costs.
	/// </summary>
	public static BasePredicate GetUnlockPredicate(CombinerIdentity identity)
	{
		return Requirements.GetCostsPredicate(identity == null ? new Resource[0] : identity.unlockCosts, Session.Instance.Profile);
	}

	/// <summary>
	/// What ranking the combiner up to the star rank requires: that rank's costs.
	/// </summary>
	public static BasePredicate GetRankUpPredicate(CombinerIdentity identity, int stars)
	{
		CombinerStarLevelTemplate starLevel = GetStarLevelTemplate(identity, stars);
		return Requirements.GetCostsPredicate(starLevel == null ? new Resource[0] : starLevel.costs, Session.Instance.Profile);
	}
}
