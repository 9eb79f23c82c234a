using com.torvinex.wolf.config;
using System.Linq;

/// <summary>
/// A presentation that will be called after an combiner leveled up and crossed a star rating.
/// </summary>
public class CombinerRankUpPresentation : BasePresentation
{
	#region vars

	public ICombiner combiner { get; private set; }
	public TechniqueTemplate newTechnique { get; private set; }
	public float damageMultiplier { get; private set; }
	public string rankUpText { get; private set; }

	#endregion

	#region public methods

	/// <summary>
	/// Initializes the presentation.
	/// </summary>
	public void Setup(ICombiner combiner)
	{
		this.combiner = combiner;

		CombinerStarLevelTemplate starLevelTemplate = combiner.StarTemplate;
		if (starLevelTemplate != null) {
			// The last entry is taken as the technique gained at this rank. It is null for an
			// empty list and keeps its previous value when there is no star template.
			newTechnique = starLevelTemplate.techniques.LastOrDefault();
		}

		CombinerLevelTemplate levelTemplate = combiner.LevelTemplate;
		// Without a level template the multiplier falls back to 1.0, so the damage is unscaled.
		damageMultiplier = levelTemplate != null ? levelTemplate.damageMultiplier : 1.0f;

		CombinerIdentity identity = combiner.IdentityTemplate;
		if (identity != null) {
			rankUpText = Lang.Tran(identity.rankUpText);
		}
	}

	/// <summary>
	/// Make a rank up request to the server.
	/// </summary>
	public void StartRankUp()
	{
		comms.RankUpCombinerCommand.CreateAndEnqueue(combiner);
	}

	/// <summary>
	/// Sends the notification to the server that the animation has ended.
	/// </summary>
	public void FinishRankUp()
	{
		comms.FinishRankUpCombinerCommand.CreateAndEnqueue(combiner);
	}

	#endregion
}
