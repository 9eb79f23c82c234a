/*
 * Tracks the player's combiners. It builds their list from saved level records and config, picks
 * which one is active, and drives unlock, level-up and rank-up transitions.
 * PopulateFromCombinerLevelsTO fills CombinerLevels, rebuilds the list and picks the active
 * combiner. PopulateToCombinerLevelsTO writes the levels back together with the latest activation
 * end time. Completing an unlock, level-up or rank-up runs as a coroutine that waits one frame and
 * then either acts at once or waits for the lab view's CombinerLoaded callback. Each of those
 * paths ends by raising OnCombinerUpdated. Whether a combiner is active is judged against server
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;


public class PlayerCombiners : PlayerComponent, IPlayerCombiners
{
	public event Action<ICombiner> OnCombinerUpdated;
	public Action OnActivated { get; set; }
	/// <summary>
	/// These are the raw level records from the last load, and CreateCombinerList reads them. They
	/// are cleared on every load and by ResetForDebug, so a rebuild after clearing falls back to
	/// the default combiner.
	/// </summary>
	readonly List<CombinerLevelTO> CombinerLevels = new List<CombinerLevelTO>();
	List<ICombiner> _combiners;
	/// <summary>
	/// This keeps the last chosen combiner even after its activation has expired. Activated and the
	/// getters below it check the end time before exposing it.
	/// </summary>
	ICombiner _activeCombiner;

	public override void SetParent(PlayerProfile profile)
	{
		base.SetParent(profile);

		if (profile.Troops != null)
		{
			profile.Troops.OnTroopUnlocked += TroopUnlocked;
		}
	}
	public override void PopulateToTO(PlayerTO to)
	{
		if (to != null)
			to.combinerLevels = PopulateToCombinerLevelsTO();
	}

	public override void PopulateFromTO(PlayerTO to)
	{
		if (to != null)
			PopulateFromCombinerLevelsTO(to.combinerLevels);
	}

	public CombinerLevelsTO PopulateToCombinerLevelsTO()
	{
		CombinerLevelsTO c = new CombinerLevelsTO();
		// Because this starts at 0, the saved value is the largest end time among all levels, or 0
		// when there are no combiners or none have a later time.
		long activationEndTime =0;
		foreach (ICombiner combiner in Combiners)
		{
			// The LevelTO is passed to AddToArray before the null check, which guards only the
			// maximum.
			ArrayUtils.AddToArray(ref c.levels, combiner.LevelTO);
			if (combiner.LevelTO != null && combiner.LevelTO.activationEndTime > activationEndTime)
			{
				activationEndTime = combiner.LevelTO.activationEndTime;
			}
		}

		c.activationEndTime = activationEndTime;

		return c;
	}

	public void PopulateFromCombinerLevelsTO(CombinerLevelsTO to)
	{
		CombinerLevels.Clear();

		if (to != null)
		{
			CombinerLevels.AddRange(to.levels);
		}

		// The list is rebuilt here so that it reflects the records just loaded, not an earlier
		// lazy build.
		_combiners = CreateCombinerList();

		ICombiner activeCombiner =null;
		// This picks the combiner with the latest end time among those that have a LevelTO; a tie
		// keeps the earlier one in sorted order. For example, end times 0, 500, 500 select the
		// second combiner.
		foreach(ICombiner combiner in Combiners)
		{
			if (combiner.LevelTO != null)
			{
				if (activeCombiner == null)
				{
					activeCombiner = combiner;
				}
				else if (combiner.LevelTO.activationEndTime > activeCombiner.LevelTO.activationEndTime)
				{
					activeCombiner = combiner;
				}
			}
		}
		_activeCombiner = activeCombiner;


		// The top-level end time is copied only when the chosen combiner's own time is 0. For
		// example, with saved activationEndTime 900 and every level at 0, the first combiner with
		// a LevelTO is chosen and receives 900.
		if (to != null && to.activationEndTime > 0 && _activeCombiner != null && _activeCombiner.LevelTO != null && _activeCombiner.LevelTO.activationEndTime == 0)
		{
			_activeCombiner.LevelTO.activationEndTime = to.activationEndTime;
		}
	}

	public bool CombinersEnabled()
	{
		return Profile.EntitiesOwner.CombinerLab != null;
	}

	/// <summary>
	/// The unlocked troop level is followed to its template, then its upgrade path, then its troop
	/// identity, and each combiner using that identity gets the new path. A null anywhere along
	/// that chain ends the method without any change.
	/// </summary>
	void TroopUnlocked(TroopLevelTO newUnlock)
	{
		if (newUnlock != null)
		{
			TroopTemplate upgradedTemplate = TroopUtils.GetTemplate(newUnlock);
			if (upgradedTemplate != null)
			{
				TroopUpgradePath upgradedPath = upgradedTemplate.troopUpgradePath;

				if (upgradedPath != null)
				{
					TroopIdentityTemplate troopIdentity = upgradedTemplate.troopUpgradePath.troopIdentity;

					if (troopIdentity != null)
					{
						foreach (ICombiner combiner in Combiners)
						{
							if (combiner.UsesTroop(troopIdentity))
							{
								combiner.UpdateTroop(upgradedPath);
							}
						}
					}
				}
			}
		}
	}

	public ICombiner GetCombiner(CombinerIdentity combiner)
	{
		// This compares identity references and returns null when nothing matches.
		return Combiners.Find(c => c.IdentityTemplate == combiner);
	}

	public IEnumerable<ICombiner> FindCombinersWithTroop(TroopUpgradePath upgradepath)
	{
		return Combiners.Where(c => c.UsesThisTroop(upgradepath));
	}

	public List<ICombiner> Combiners
	{
		// The list is built lazily on first access. If that happens before any load,
		// CombinerLevels is still empty.
		get { return _combiners ?? (_combiners = CreateCombinerList()); }
	}

	/// <summary>
	/// The order of preference is any upgrading combiner, then the first ready-to-use one, then the
	/// last CanBeUnlocked one seen before it, then index 0. For example, [CanBeUnlocked A,
	/// CanBeUnlocked B, Locked C] gives B. The result is null only for an empty list.
	/// </summary>
	public ICombiner FirstCombiner
	{
		get
		{
			ICombiner combiner = null;

			if (UpgradingCombiner != null)
			{
				combiner = UpgradingCombiner;
			}
			else if (Combiners.Count > 0)
			{
				foreach (ICombiner c in Combiners)
				{
					if (c.UnlockStatus == Combiner.UnlockState.CanBeUnlocked)
					{
						combiner = c;
					}

					if (c.ReadyToUse())
					{
						combiner = c;
						break;
					}
				}

				if (combiner == null)
				{
					combiner = Combiners[0];
				}
			}

			return combiner;
		}
	}

	ICombiner FindCombiner(string id)
	{
		return Combiners.Find(x => x.IdentityTemplate.id == id);
	}

	/// <summary>
	/// This returns an empty list when there is no session profile. Without the MultipleCombiners
	/// flag it builds at most one combiner. With the flag it builds one combiner for each
	/// configured identity whose faction matches the session profile's faction, which may differ
	/// from this component's Profile. Either way, unlocked combiners are sorted first.
	/// </summary>
	List<ICombiner> CreateCombinerList()
	{
		List<ICombiner> combinerList = new List<ICombiner>();

		if (Session.HasProfile)
		{
			if (!ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.MultipleCombiners))
			{
				//there can only be one ;)
				Combiner combiner = null;
				if (CombinerLevels.Count > 0)
				{
					// Only the first saved record is used in this mode; any later records are
					// ignored.
					CombinerLevelTO combinerLevel = CombinerLevels[0];
					CombinerIdentity combinerIdentity = Config.Shared.GetCombinerIdentityById(combinerLevel.combinerId);
					if (combinerIdentity != null)
					{
						combiner = new Combiner(combinerIdentity);
						combiner.SetUpFromTO(combinerLevel);
						combinerList.Add((ICombiner)combiner);
					}
				}
				if (combiner == null)
				{
					CombinerIdentity combinerIdentity = Config.Shared.globals.defaultCombinerIdentity;
					if (combinerIdentity == null)
					{
						if (Config.Shared.combinerIdentities.Length > 0)
						{
							combinerIdentity = Config.Shared.combinerIdentities[0];
							// This fallback runs only when Globals has no default and the config
							// lists at least one identity.
							Logger.WarnCh("combiners", "No default combiner defined in Globals, choosing: ", combinerIdentity.id);
						}
					}
                    if (combinerIdentity!=null)
				    {
						// The swap to the rival happens once and only when a rival is defined;
						// otherwise the default is kept even if its faction differs.
						if (combinerIdentity.faction != Session.Instance.Profile.GetFactionConfig())
						{
							if (combinerIdentity.rivalCombinerIdentity != null)
							{
								combinerIdentity = combinerIdentity.rivalCombinerIdentity;
							}
						}
						combiner = new Combiner(combinerIdentity);
				    }

					if (combiner != null)
					{
						// Find returns null when no saved record has this id, and that null is
						// what SetUpFromTO receives.
						combiner.SetUpFromTO(
							CombinerLevels.Find(x => x.combinerId == combiner.IdentityTemplate.id)
						);

						combinerList.Add((ICombiner)combiner);
					}
					else
					{
						Logger.WarnCh("combiners","Multiple Combiners is not enabled and we were unable to locate a default combiner");
					}
				}
			}
			else
			{
				foreach (CombinerIdentity combinerTemplate in Config.Shared.combinerIdentities)
				{
					if (combinerTemplate.faction == Session.Instance.Profile.GetFactionConfig())
					{
						Combiner combiner = new Combiner(combinerTemplate);
						combiner.SetUpFromTO(
							CombinerLevels.Find(x => x.combinerId == combinerTemplate.id)
						);

						combinerList.Add((ICombiner)combiner);
					}
				}
			}
		}

		SortCombiners(combinerList);

		return combinerList;
	}

	void SortCombiners(List<ICombiner> combiners)
	{
		// Unlocked combiners sort before locked ones: with b unlocked and a locked the result is
		// 1, so a moves after b. List.Sort is not stable, so the order among equal entries can
		// change.
		combiners.Sort(delegate(ICombiner a, ICombiner b)
		{
			if (a != null && b != null)
				return (b.Unlocked() ? 1 : 0) - (a.Unlocked() ? 1 : 0);

			return 0;
		});
	}

	public void StartUnlock(string combinerId, long unlockTime)
	{
		// An unknown id is ignored and no event is raised.
		ICombiner combiner = FindCombiner(combinerId);

		if (combiner != null)
		{
			combiner.StartUnlock(unlockTime);

			CombinerUpdated(combiner);
		}
	}


	public void CompleteUnlock(string combinerId, long unlockTime)
	{
		// This returns at once; the unlock itself is applied on a later frame.
		Session.Instance.StartCoroutine(Unlock(combinerId, unlockTime));
	}

	IEnumerator Unlock(string combinerId, long unlockTime)
	{
		// The sort runs before the unlock state changes, so the newly unlocked combiner keeps its
		// position until the next sort.
		SortCombiners(Combiners);

		yield return null;

		ICombiner combiner = FindCombiner(combinerId);

		CombinerLabView combinerLab = CombinerLabView.InstanceAsCombinerView;
		if (!combinerLab.IsCombinerLoaded)
		{
			// The delegate is assigned rather than added, so it replaces whatever CombinerLoaded
			// held before.
			combinerLab.CombinerLoaded = delegate ()
			{
				UpdateCombiner(combiner, combiner.CompleteUnlock, unlockTime);
			};
		}
		else
		{
			UpdateCombiner(combiner, combiner.CompleteUnlock, unlockTime);
		}
	}

	public void StartLevelUp(string combinerId, long unlockTime)
	{
		ICombiner combiner = FindCombiner(combinerId);

		if (combiner != null)
		{
			combiner.StartLevelUp(unlockTime);

			CombinerUpdated(combiner);
		}
	}


	public void CompleteLevelUp(string combinerId, long unlockTime)
	{
		Session.Instance.StartCoroutine(Updated(combinerId, unlockTime));
	}

	/// <summary>
	/// This follows the same wait-then-apply pattern as Unlock but does not sort.
	/// </summary>
	IEnumerator Updated(string combinerId, long unlockTime)
	{

		yield return null;

		ICombiner combiner = FindCombiner(combinerId);

		CombinerLabView combinerLab = CombinerLabView.InstanceAsCombinerView;
		if (!combinerLab.IsCombinerLoaded)
		{
			combinerLab.CombinerLoaded = delegate ()
			{
				UpdateCombiner(combiner, combiner.CompleteLevelUp, unlockTime);
			};
		}
		else
		{
			UpdateCombiner(combiner, combiner.CompleteLevelUp, unlockTime);
		}


	}

	public void StartRankUp(ICombiner combiner, long startTime)
	{
		if (combiner != null)
		{
			combiner.StartRankUp(startTime);

			CombinerUpdated(combiner);
		}
	}

	public void CompleteRankUp(ICombiner combiner)
	{
		Session.Instance.StartCoroutine(RankUp(combiner));
	}

	/// <summary>
	/// Unlike the id-based completions, this uses the combiner reference it was given.
	/// </summary>
	IEnumerator RankUp(ICombiner combiner)
	{
		yield return null;


		CombinerLabView combinerLab = CombinerLabView.InstanceAsCombinerView;
		if (!combinerLab.IsCombinerLoaded)
		{
			combinerLab.CombinerLoaded = delegate ()
			{
                UpdateCombiner(combiner, combiner.CompleteRankUp);
			};
		}
		else
		{
			UpdateCombiner(combiner, combiner.CompleteRankUp);
		}

	}

    IEnumerator IsTransforming()
    {
		if (CombinerLabView.InstanceAsCombinerView.IsTransforming)
        {

	        yield return Session.Instance.StartCoroutine(IsTransforming());
        }
    }

	/// <summary>
	/// The callback runs first and the event is raised afterwards. A null combiner skips both; a
	/// null callback still raises the event.
	/// </summary>
	void UpdateCombiner(ICombiner combiner, Action callback)
	{
		if (combiner != null)
		{
			if (callback != null)
				callback();

            CombinerUpdated(combiner);
		}
	}

	void UpdateCombiner(ICombiner combiner, Action<long> callback, long time)
	{
		if (combiner != null)
		{
			if (callback != null)
				callback(time);

			CombinerUpdated(combiner);
		}
	}

	public void CombinerUpdated(ICombiner combiner)
	{
		if (OnCombinerUpdated != null)
			OnCombinerUpdated(combiner);
	}

	/// <summary>
	/// This is true only while the active combiner's end time is later than the current server
	/// time. At load, only combiners that have a LevelTO are chosen as active.
	/// </summary>
	public bool Activated
	{
		get
		{
			if (_activeCombiner != null)
			{
				long time = ServerTime.Instance.GetCurrentTimeLong();

				return (_activeCombiner.LevelTO.activationEndTime > time);
			}
			return false;
		}
	}

	public void Activate(long endTime, string combinerId)
	{
		ICombiner foundCombiner = FindCombiner(combinerId);
		// The found combiner is stored only when it is ready to use; otherwise the previous active
		// combiner is kept.

		if (foundCombiner != null)
		{
			if (foundCombiner.ReadyToUse())
			{
				_activeCombiner = foundCombiner;
				// Writing onto LevelTO means the next PopulateToCombinerLevelsTO saves this end
				// time.
				_activeCombiner.LevelTO.activationEndTime = endTime;

				if (OnActivated != null)
					OnActivated();
			}
			else
			{
				Logger.WarnCh("combiners", "Tried activating a combiner that was not ready to use ", foundCombiner.IdentityTemplate.id);
			}
		}
		else
		{
			Logger.WarnCh("combiners", "Was unable to find combiner to activate ", combinerId);
		}
	}

    public DateTime ActivatedUntil
    {
        get
        {

            if (Activated)
            {
				return DateUtils.UnixTimeStampToDateTime(_activeCombiner.LevelTO.activationEndTime);
            }
            // DateTime.MinValue is returned when no combiner is active.
            return DateTime.MinValue;
        }
    }

    public bool CanBeActivated
    {
        get
        {
            // This is false while any activation is running; otherwise it is true if any combiner
            // is ready to use.
            if (!Activated)
            {
				foreach (ICombiner combiner in Combiners)
				{
					if (combiner.ReadyToUse())
						return true;
				}
            }
            return false;
        }
    }

	public CombinerLevelTemplate ActiveCombinerLevelTemplate
	{
		get
		{
			if (Activated)
				return _activeCombiner.LevelTemplate;

			return null;
		}
	}

	public ICombiner ActiveCombiner
	{
		get
		{
			if (Activated)
				return _activeCombiner;

			return null;
		}
	}

	public void PopulateToBattleSetup(WorldSetup setup)
	{
		// When nothing is active this assigns null.
		setup.Combiner = ActiveCombinerLevelTemplate;
	}

	public void ResetForDebug()
	{
		CombinerLevels.Clear();
		_combiners = CreateCombinerList();
	}

	/// <summary>
	/// This steps through the list cyclically. With three combiners, next from index 2 gives 0 and
	/// previous from index 0 gives 2. A combiner not in the list gives the first entry, or null if
	/// the list is empty.
	/// </summary>
	public ICombiner GetCombiner(ICombiner combiner, bool next)
	{
		int foundIndex = Combiners.IndexOf(combiner);

		if (foundIndex == -1)
		{
			return (Combiners.Count > 0) ? Combiners[0] : null;
		}

		foundIndex = (next) ? foundIndex + 1 : foundIndex - 1;

		if (foundIndex >= Combiners.Count)
		{
			foundIndex = 0;
		}
		else if (foundIndex < 0)
		{
			foundIndex = Combiners.Count - 1;
		}

		return Combiners[foundIndex];
	}

	public ICombiner UpgradingCombiner
	{
		get
		{
			// This returns the first combiner in list order whose level-up or rank-up is in
			// progress or ready to complete. Warning 618, about use of obsolete members, is
			// suppressed around these checks.
			foreach (ICombiner combiner in Combiners)
			{
#pragma warning disable 618
				if (combiner.LevelUpStatus == Combiner.LevelUpState.LevelingUp ||
					combiner.LevelUpStatus == Combiner.LevelUpState.ReadyToComplete ||
					combiner.RankUpStatus == Combiner.RankUpState.RankingUp ||
					combiner.RankUpStatus == Combiner.RankUpState.ReadyToComplete)
				{
					return combiner;
				}
#pragma warning restore 618
			}

			return null;
		}
	}

	public bool HasUnlockedACombiner()
	{
		foreach (ICombiner combiner in Combiners)
		{
          // Any state other than Locked and CanBeUnlocked counts as unlocked.
          if (combiner.UnlockStatus != Combiner.UnlockState.Locked && combiner.UnlockStatus!=Combiner.UnlockState.CanBeUnlocked)
			{
				return true;
			}
		}

		return false;
	}

}
