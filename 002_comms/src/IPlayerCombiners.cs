using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Interface to require that all components that hold Combiner information 'subclass' this
/// </summary>
public interface IPlayerCombiners : IPlayerComponent
{
	/// <summary>
	/// Allows UI to update once a combiner is Unlocked.
	/// </summary>
	event Action<ICombiner> OnCombinerUpdated;

	/// <summary>
	/// When false, combiners are disabled and other calls have nothing to act on.
	/// </summary>
	bool CombinersEnabled();

	bool HasUnlockedACombiner();

	/// <summary>
	/// Populates a transfer object with the data this service has cached.  This is returned to the game server upon
	/// save - (and Player's refresh).
	/// </summary>
	/// <returns>a CombinerLevelsTO object that represents the combiner data for this service</returns>
	CombinerLevelsTO PopulateToCombinerLevelsTO();

	/// <summary>
	/// Populates this service with the data cached by the game server.  This is done on player refresh and for build
	/// setup.
	/// </summary>
	/// <param name="to">An instance of a CombinerLevelsTO object that represents the combiner data for this service</param>
	void PopulateFromCombinerLevelsTO(CombinerLevelsTO to);

	/// <summary>
	/// Returns an enumeration of all Combiners who use the specified troop upgrade path.
	/// </summary>
	/// <param name="upgradePath"></param>
	/// <returns></returns>
	IEnumerable<ICombiner> FindCombinersWithTroop(TroopUpgradePath upgradePath);

	/// <summary>
	/// The ordering is used by FirstCombiner and by GetCombiner's wrap-around. With three
	/// combiners, calling next from the last one returns the first.
	/// </summary>
	List<ICombiner> Combiners { get; }

	/// <summary>
	/// A property that allows UI code to retrieve the first in the list of combiners. 
	/// </summary>
	ICombiner FirstCombiner { get; }

	/// <summary>
	/// Returns the next or previous combiner from the current input. Wraps around
	/// </summary>
	/// <param name="combiner">Starting combiner</param>
	/// <param name="next">If true, gets the next combiner, if false, gets previous</param>
	/// <returns>As specified above</returns>
	ICombiner GetCombiner(ICombiner combiner, bool next);

	/// <summary>
	/// Gets the combiner that is currently being upgraded. Use to prioritize UpgradeAssistant tutorial.
	/// Defaults to null if nothing is currently being upgraded.
	/// </summary>
	ICombiner UpgradingCombiner { get; }

	/// <summary>
	/// Starts the unlock process of a particular combiner.  The game server manages the time locks and actual unlock of
	/// the various combiner levels.
	/// </summary>
	/// <param name="combinerId">The name of the combiner to unlock</param>
	/// <param name="unlockTime">The time in ms that the combiner will unlock</param>
	void StartUnlock(string combinerId, long unlockTime);

	/// <summary>
	/// Completes the unlock of a combiner once we've hit the time to start the unlock.  The game server manages the time
	/// locks and actual unlock of the various combiner levels.
	/// </summary>
	/// <param name="combinerId">The name of the combiner to unlock</param>
	/// <param name="unlockTime">The time when the combiner began to unlock</param>
	void CompleteUnlock(string combinerId, long unlockTime);

	/// <summary>
	/// Starts the level-up process of a particular combiner.  The game server manages the time locks and actual unlock of
	/// the next level.
	/// </summary>
	/// <param name="combinerId">The name of the combiner to unlock</param>
	/// <param name="unlockTime">The time in ms that the combiner will unlock</param>
	void StartLevelUp(string combinerId, long unlockTime);

	/// <summary>
	/// Completes the level-up of a combiner once we've hit the time to start the unlock.  The game server manages the time
	/// locks and actual unlock of the next level.
	/// </summary>
	/// <param name="combinerId">The name of the combiner to unlock</param>
	/// <param name="unlockTime">The time when the combiner began to unlock</param>
	void CompleteLevelUp(string combinerId, long unlockTime);

	/// <summary>
	/// Kicks off a rank up (ie from OneStar->TwoStar) on the supplied combiner.
	/// </summary>
	/// <param name="combiner"></param>
	void StartRankUp(ICombiner combiner, long startTime);

	/// <summary>
	/// Completes the star rank up (ie frmo TwoStar->ThreeStar) for a given combiner.
	/// </summary>
	/// <param name="combiner"></param>
	void CompleteRankUp(ICombiner combiner);

	/// <summary>
	/// We have updated the info in a combiner from the server.
	/// </summary>
	/// <param name="combiner"></param>
	void CombinerUpdated(ICombiner combiner);

	/// <summary>
	/// Checked before Activate; Activated reports the current state.
	/// </summary>
	bool CanBeActivated { get; }

	/// <summary>
	/// Returns whether the player's combiners have been activated.
	/// </summary>
	bool Activated { get;  }

	/// <summary>
	/// Activates the player's combiners for the specified time period.
	/// </summary>
	void Activate(long endTime, string combinerId);


	/// <summary>
	/// Callback for the combiner being activated.
	/// </summary>
	Action OnActivated { get; set; }

	/// <summary>
	/// Gets the time that the combiners are active until.
	/// </summary>
	DateTime ActivatedUntil { get; }

	/// <summary>
	/// Return the current combiner level template for the currently active combiner, else returns null.
	/// </summary>
	CombinerLevelTemplate ActiveCombinerLevelTemplate { get; }



	/// <summary>
	/// Returns the combiner that should be displayed as activated, or null if no combiners are activated.
	/// </summary>
	ICombiner ActiveCombiner { get; }

	/// <summary>
	/// Copies the active combiner data into the battle setup; call it before the battle starts.
	/// </summary>
	void PopulateToBattleSetup(WorldSetup setup);
}
