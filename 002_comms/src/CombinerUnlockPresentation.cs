/*
 * Collects what a combiner's unlock screen shows: the techniques it gains at its current star
 * rating, its level's damage multiplier and its translated unlock text. Setup must run before
 * these properties are read, and it fills each one from the combiner's templates.
 */
using System.Linq;
using com.torvinex.wolf.config;

public class CombinerUnlockPresentation : BasePresentation
{
	#region vars

	public ICombiner combiner { get; private set; }
	public TechniqueTemplate[] techniques { get; private set; }
	public string unlockText { get; private set; }
	public float damageMultiplier { get; private set; }

	#endregion

	#region public methods

	/// <summary>
	/// Initializes the presentation.
	/// </summary>
	public void Setup(ICombiner combiner)
	{
		this.combiner = combiner;

		// The previous star rating's template tells how many techniques were already held; for
		// example, 2 there and 3 now means only the third is new.
		CombinerStarLevelTemplate lastStarLevelTemplate = CombinerUtils.GetStarLevelTemplate(combiner.IdentityTemplate, combiner.GetStarRating() - 1);
		int lastTechniquesCount = lastStarLevelTemplate == null ? 0 : lastStarLevelTemplate.techniques.Length;

		CombinerStarLevelTemplate starLevelTemplate = combiner.StarTemplate;
		// If the current star template is missing or adds no techniques, techniques is not
		// assigned.
		if (starLevelTemplate != null && starLevelTemplate.techniques.Length > lastTechniquesCount) {
			techniques = starLevelTemplate.techniques.Skip(lastTechniquesCount).ToArray();
		}

		CombinerLevelTemplate levelTemplate = combiner.LevelTemplate;
		// Falls back to a multiplier of 1.0 when there is no level template.
		damageMultiplier = levelTemplate != null ? levelTemplate.damageMultiplier : 1.0f;

		CombinerIdentity identity = combiner.IdentityTemplate;
		if (identity != null) {
			unlockText = Lang.Tran(identity.unlockText);
		}
	}

	#endregion
}
