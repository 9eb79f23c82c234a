using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using UnityEngine;

/// <summary>
/// Wrapper class for Combiner one either with the server or our database.  This handles the logic for Combiner leveling,
/// time locks etc
/// </summary>
public interface ICombiner
{
	event Action BackgroundCombine;
	event Action BackgroundDecombine;
/// <summary>
/// Status enum to tell us what state we are in for Locking/Unlocking
/// </summary>
	Combiner.UnlockState UnlockStatus { get; }

/// <summary>
/// Enumeration that provides the current upgrade status for a combiner.
/// </summary>
	Combiner.LevelUpState LevelUpStatus { get; }

/// <summary>
/// Reports if and when a combiner rank up (ie from OneStar-FourStar) can be finished.
/// </summary>
	Combiner.RankUpState RankUpStatus { get; }

	/// <summary>
	/// Null when no unlock is pending.
	/// </summary>
	DateTime? UnlockTime { get; }

	/// <summary>
	/// Null when no level-up is in progress.
	/// </summary>
	DateTime? LevelUpFinishTime { get; }

	/// <summary>
	/// Null when no rank-up is in progress.
	/// </summary>
	DateTime? RankUpFinishTime { get; }

	CombinerIdentity IdentityTemplate { get; }

	CombinerLevelTemplate LevelTemplate { get; }

	CombinerLevelTO LevelTO { get; }

	CombinerStarLevelTemplate StarTemplate { get; }

	/// <summary>
	/// Lowest star rating the combiner may have; ratings range from 1 to 4.
	/// </summary>
	int MinimumStarRating { get; }

	bool ShouldBeCombinedInBackground { get; }

	bool ShouldBeHolographicInBackground { get; }

	void SetUpFromTO(CombinerLevelTO to);

	void UpdateState();

	void CheckIfReadyToUpdateState();

	CombinerLevelTemplate GetNextLevelTemplate();

	CombinerStarLevelTemplate GetNextStarLevelTemplate();

	bool UsesTroop(TroopIdentityTemplate upgradePath);
	/// <summary>
	/// Matches the exact upgrade path, whereas UsesTroop matches any path of the troop identity.
	/// </summary>
	bool UsesThisTroop(TroopUpgradePath upgradePath);

	/// <summary>
	/// The returned bool reports whether the troop path was replaced.
	/// </summary>
	bool UpdateTroop(TroopUpgradePath upgradePath);

	TroopUpgradePath GetCurrentTroopUpgradePath(TroopIdentityTemplate identity);

	/// <summary>
	/// Computes the star rating of this combiner from the troops given.
	/// </summary>
	/// <returns>An integer value (1,2,3,4)</returns>
	int ComputeStarRatingFromTroops();

	/// <summary>
	/// Computes the star rating of this combiner from the troops given from the current level template.
	/// </summary>
	/// <returns>An float value (1-4]</returns>
	float ComputeStarRatingFromTroopsFloat();

	/// <summary>
	/// Returns The current star rating
	/// </summary>
	/// <returns>An integer value (1,2,3,4)</returns>
	int GetStarRating();

	/// <summary>
	/// Locks the combiner and moves it from unlocking to unlocked.  This is effected by the game design, server unlocks
	/// and how time is updated
	/// </summary>
	/// <param name="unlockTime">the time in ms to unlock.</param>
	void StartUnlock(long unlockTime);

	/// <summary>
	/// unlockTime is in milliseconds, the same unit as StartUnlock.
	/// </summary>
	void CompleteUnlock(long unlockTime);

	/// <summary>
	/// Number of troops unlocked at the given star level (1 to 4).
	/// </summary>
	int GetNumTroopsUnlocked(int starLevel);

	/// <summary>
	/// Times are in milliseconds.
	/// </summary>
	void StartLevelUp(long startTime);

	void CompleteLevelUp(long unlockTime);

	/// <summary>
	/// nowMs is the current time in milliseconds and the start of the rank-up timer.
	/// </summary>
	void StartRankUp(long nowMs);

	void CompleteRankUp();

	void LevelUpViewed();

	/// <summary>
	/// Ready means unlocked and not busy with an upgrade; check this before deploying.
	/// </summary>
	bool ReadyToUse();

	bool Unlocked();

	ResourceType SparkCurrency { get; }

}
