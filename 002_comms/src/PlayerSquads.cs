/*
 * Keeps the player's troop squads, one TroopShuttle per squad slot, in step with the squad
 * selections saved in the profile. The shuttles are built lazily on the first GetActiveShuttle
 * call. They come from a random debug pick or from the saved setups, and the active shuttle may
 * then be autofilled. Most reads go through GetAndValidateShuttle, which swaps out troops that are
 * no longer available. Changes are written back by UpdateBattleSetups, which rebuilds
 * profileExtraTo.squadSelections from all shuttles and sends it. The squad count is cached in
 * squadCount and comes from the feature flag and the combined-power tiers.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class PlayerSquads : PlayerComponent
{
	/// <summary>
	/// Null until GetActiveShuttle first builds it; a shuttle's position in the list is its squad
	/// index.
	/// </summary>
	private List<TroopShuttle> _squads;

	/// <summary>
	/// Set by RecreateSquadsFromPreviousBattleSetup when nothing is saved, and consumed once by
	/// PopulateSquads.
	/// </summary>
	private bool shouldAutofillShuttles;

	/// <summary>
	/// When set, replaces the building-provided shuttle templates entirely.
	/// </summary>
	private List<ShuttleTemplate> protoTypeShuttles;

	private int activeSquadIndex;

	/// <summary>
	/// Cached slot count; null means not computed yet. RecreateSquadsFromPreviousBattleSetup may
	/// lower it to the number of saved selections.
	/// </summary>
	private int? squadCount;

	/// <summary>
	/// Boost id stamped onto every setup that UpdateBattleSetups writes.
	/// </summary>
	private string _lastBoostUsed;

	private ShuttleTemplate _activeShuttleTemplate;

	private static string SWITCH_ID_PREFILL_SQUADS = "ui-hasConfirmedSquad";

	public string SelectedBoostID
	{
		get
		{
			return _lastBoostUsed;
		}
	}

	/// <summary>
	/// Builds the squads on the first call. Returns null when the active index is past the last
	/// squad, for example after the list shrank.
	/// </summary>
	public TroopShuttle GetActiveShuttle()
	{
		if (_squads == null)
		{
			if (DeviceSettings.DebugTroops)
			{
				PopulateDebugSquads();
			}
			else
			{
				PopulateSquads();
			}
		}
		if (activeSquadIndex < _squads.Count)
		{
			return GetAndValidateShuttle(activeSquadIndex);
		}
		return null;
	}

	public ShuttleTemplate ActiveShuttleTemplate
	{
		get
		{
			// Once found, the template is cached; if none exists the field stays null and the
			// search runs again on the next read.
			if (_activeShuttleTemplate == null)
			{
				List<ShuttleTemplate> availableShuttleTemplates = GetAvailableShuttleTemplates();
				if (availableShuttleTemplates.Count > 0)
				{
					_activeShuttleTemplate = availableShuttleTemplates[0];
				}
			}
			return _activeShuttleTemplate;
		}
	}

	public void PopulateFromPrototype(PrototypeConfig proto)
	{
		protoTypeShuttles = new List<ShuttleTemplate>();
		protoTypeShuttles.AddRange(proto.shuttles);
	}

	public override void PopulateFromTO(PlayerTO to)
	{
		if (to != null && to.profileExtra != null)
		{
			// Converts a lone previous setup into one entry per squad. With 3 squads, entry 0 gets
			// the old troops and all three get the old boost id.
			if (to.profileExtra.previousBattleSetup != null && to.profileExtra.squadSelections.Length == 0)
			{
				for (int i = 0; i < GetSquadCount(); i++)
				{
					BattleSetupTO battleSetupTO = new BattleSetupTO();
					if (i == 0)
					{
						ArrayUtils.AddToArray(ref battleSetupTO.troops, to.profileExtra.previousBattleSetup.troops);
					}
					battleSetupTO.selectedBattleBoostId = to.profileExtra.previousBattleSetup.selectedBattleBoostId;
					ArrayUtils.AddToArray(ref to.profileExtra.squadSelections, battleSetupTO);
				}
			}
			// The first selection's boost becomes the current boost.
			if (to.profileExtra.squadSelections.Length > 0)
			{
				BattleSetupTO firstSelection = to.profileExtra.squadSelections[0];
				_lastBoostUsed = firstSelection.selectedBattleBoostId;
			}
		}
	}

	private List<ShuttleTemplate> GetAvailableShuttleTemplates()
	{
		if (protoTypeShuttles != null)
		{
			return protoTypeShuttles;
		}
		List<ShuttleTemplate> shuttleTemplates = new List<ShuttleTemplate>();
		// Otherwise gathers the templates of every building that provides shuttles, in building
		// iteration order, so ActiveShuttleTemplate takes the first one found.
		if (Profile != null && Profile.World != null && Profile.World.Entities != null)
		{
			Profile.World.Entities.ForEachBuilding(delegate(EntityBuilding building)
			{
				if (building != null && building.TemplateAsBuilding != null && EntityConfigUtils.ProvidesShuttles(building.TemplateAsBuilding))
				{
					shuttleTemplates.AddRange(building.TemplateAsBuilding.providesShuttles);
				}
				return true;
			});
		}
		return shuttleTemplates;
	}

	private void PopulateSquads()
	{
		// _squads is assigned before GetActiveShuttle is called below, so that call does not
		// rebuild the list.
		_squads = new List<TroopShuttle>();
		for (int i = 0; i < GetSquadCount(); i++)
		{
			TroopShuttle shuttle = new TroopShuttle(ActiveShuttleTemplate, i);
			_squads.Add(shuttle);
		}
		RecreateSquadsFromPreviousBattleSetup();
		bool troopAdded = false;
		// Only the active shuttle is autofilled: the highest-level available troop is added until
		// the shuttle is full or no troop is left.
		if (shouldAutofillShuttles || TroopShuttle.ShouldFillShuttles())
		{
			shouldAutofillShuttles = false;
			TroopShuttle activeShuttle = GetActiveShuttle();
			if (activeShuttle != null)
			{
				while (!activeShuttle.IsFull())
				{
					TroopTemplate troopTemplate = activeShuttle.FindHighestLevelAvailableTroop(Profile.Troops);
					if (troopTemplate == null)
					{
						break;
					}
					activeShuttle.AddTroop(troopTemplate, Profile.Troops.GetTechniqueLevelForTemplate(troopTemplate));
					troopAdded = true;
				}
			}
		}
		// Saved only if the autofill added something; troops restored from saved setups are not
		// written back here.
		if (_squads.Count > 0 && troopAdded)
		{
			UpdateBattleSetups();
		}
	}

	public BattleSetupTO CreateBattleSetupTO()
	{
		BattleSetupTO battleSetupTO = new BattleSetupTO();
		TroopShuttle activeShuttle = GetActiveShuttle();
		List<BattleTroopTO> battleTroopTOs = activeShuttle.GetBattleTroopTOs();
		ArrayUtils.AddToArray(ref battleSetupTO.troops, battleTroopTOs);
		return battleSetupTO;
	}

	public BattleSetupTO CreateBattleSetupTOValdedor(TroopTemplate[] TroopTemplate)
	{
		BattleSetupTO battleSetupTO = new BattleSetupTO();
		TroopShuttle activeShuttle = GetActiveShuttle();
		List<BattleTroopTO> battleTroopTOs = activeShuttle.GetBattleTroopTOs();
		ArrayUtils.AddToArray(ref battleSetupTO.troops, battleTroopTOs);
		return battleSetupTO;
	}

	/// <summary>
	/// Debug path: a single shuttle built from the first shared shuttle template and filled with
	/// random available troops.
	/// </summary>
	private void PopulateDebugSquads()
	{
		List<TroopTemplate> availableTroops = new List<TroopTemplate>();
		availableTroops.AddRange(Profile.Troops.GetTroopsAvailable());
		_squads = new List<TroopShuttle>();
		if (Config.Shared.shuttleTemplates.Length > 0)
		{
			_squads.Add(CreateDebugShuttle(availableTroops, Config.Shared.shuttleTemplates[0], 0));
		}
	}

	private TroopShuttle CreateDebugShuttle(List<TroopTemplate> allTroops, ShuttleTemplate template, int index)
	{
		TroopShuttle troopShuttle = new TroopShuttle(template, index);
		PopulateDebugShuttle(allTroops, troopShuttle);
		return troopShuttle;
	}

	private void PopulateDebugShuttle(List<TroopTemplate> allTroops, TroopShuttle shuttle)
	{
		System.Random random = new System.Random();
		// Picks without replacement: each chosen troop is removed from the list, so a template
		// appears at most once. The loop ends early when the list runs out.
		for (int i = 0; i < shuttle.template.numSlots && allTroops.Count > 0; i++)
		{
			int index = random.Next(0, allTroops.Count);
			shuttle.AddTroop(allTroops[index], Profile.Troops.GetTechniqueLevelForTemplate(allTroops[index]));
			allTroops.RemoveAt(index);
		}
	}

	/// <summary>
	/// Lets every built shuttle decide whether to take the upgraded troop; does nothing before the
	/// squads exist.
	/// </summary>
	public void ApplyUpgradeTroop(TroopTemplate nextTroopTemplate, TroopLevelTO troopLevel)
	{
		if (_squads != null)
		{
			foreach (TroopShuttle squad in _squads)
			{
				squad.ConsiderSwappingInUpgradedTroop(nextTroopTemplate, troopLevel.techniqueLevel);
			}
		}
	}

	public void PopulateToBattleSetup(WorldSetup setup)
	{
		setup.Shuttle = GetActiveShuttle();
	}

	/// <summary>
	/// Fills the freshly built shuttles from saved data: the per-squad selections first, otherwise
	/// the single previous setup.
	/// </summary>
	private void RecreateSquadsFromPreviousBattleSetup()
	{
		foreach (TroopShuttle squad in _squads)
		{
			squad.ClearTroops();
		}
		List<BattleSetupTO> savedSetups = new List<BattleSetupTO>();
		if (profileExtraTo.squadSelections.Length > 0)
		{
			int slotCount = GetSquadCount();
			// Caps the cached count at the smaller value; 3 slots and 2 saved selections gives 2.
			squadCount = ((slotCount <= profileExtraTo.squadSelections.Length) ? slotCount : profileExtraTo.squadSelections.Length);
			for (int i = 0; i < squadCount; i++)
			{
				BattleSetupTO battleSetupTO = profileExtraTo.squadSelections[i];
				// Null entries are skipped, so each later setup moves up to the previous shuttle.
				if (battleSetupTO != null)
				{
					savedSetups.Add(battleSetupTO);
				}
			}
		}
		else if (profileExtraTo.previousBattleSetup != null)
		{
			savedSetups.Add(profileExtraTo.previousBattleSetup);
		}
		if (savedSetups.Count > 0)
		{
			// Setups are handed out in order, one per shuttle, until they run out; the remaining
			// shuttles stay empty.
			foreach (TroopShuttle shuttle in _squads)
			{
				if (savedSetups.Count <= 0)
				{
					continue;
				}
				BattleSetupTO nextSetup = savedSetups[0];
				BattleTroopTO[] troops = nextSetup.troops;
				foreach (BattleTroopTO battleTroopTO in troops)
				{
					TroopTemplate troopById = Config.Shared.GetTroopById(battleTroopTO.troopConfigId);
					if (troopById != null)
					{
						// Maps the saved troop to the player's current template on the same
						// upgrade path, so the level the player now owns replaces the saved one. A
						// level of 0 means the troop is not unlocked.
						troopById = Profile.Troops.GetTemplateByUpgradePath(troopById.troopUpgradePath);
						if (troopById != null && troopById.level > 0)
						{
							shuttle.AddTroop(troopById, battleTroopTO.techniqueLevel);
						}
						else
						{
							Logger.Warn("Troop was not unlocked! Not adding to default setup! " + battleTroopTO.troopConfigId);
						}
					}
					else
					{
						Logger.Warn("Troop template not found: " + battleTroopTO.troopConfigId);
					}
				}
				savedSetups.RemoveAt(0);
			}
			return;
		}
		// Reached only when nothing was saved; tells PopulateSquads to autofill.
		shouldAutofillShuttles = true;
	}

	public bool ShouldPrefillSquadSlots()
	{
		return Profile.Info.HasSwitch(SWITCH_ID_PREFILL_SQUADS);
	}

	public void ChangedSquadSelection()
	{
		Profile.Info.SetSwitch(SWITCH_ID_PREFILL_SQUADS, true, true);
	}

	/// <summary>
	/// Drops the cached template so it is recomputed. It then either builds the squads or
	/// retemplates all of them when the active shuttle's template no longer matches.
	/// </summary>
	public void MigrateShuttles()
	{
		_activeShuttleTemplate = null;
		if (_squads == null)
		{
			GetActiveShuttle();
			return;
		}
		TroopShuttle activeShuttle = GetActiveShuttle();
		if (activeShuttle.template != ActiveShuttleTemplate)
		{
			foreach (TroopShuttle squad in _squads)
			{
				squad.UpdateTemplate(ActiveShuttleTemplate);
			}
		}
	}

	public int GetCurrentSquadPower()
	{
		int result = 0;
		TroopShuttle activeShuttle = GetActiveShuttle();
		if (activeShuttle != null)
		{
			result = activeShuttle.GetShuttlePower();
		}
		return result;
	}

	public int GetSlotsAvailable()
	{
		int result = 0;
		TroopShuttle activeShuttle = GetActiveShuttle();
		if (activeShuttle != null)
		{
			result = activeShuttle.GetNumberSlots();
		}
		return result;
	}

	public int GetActiveSquadIndex()
	{
		return activeSquadIndex;
	}

	/// <summary>
	/// An out-of-range index returns null and leaves the active index unchanged; a valid index also
	/// becomes the active one.
	/// </summary>
	public List<TroopTemplate> GetSquadForIndex(int index)
	{
		// Expects _squads to be built already; resizes it to the current squad count first.
		CheckShuttles();
		if (index < 0 || index >= _squads.Count)
		{
			return null;
		}
		activeSquadIndex = index;
		TroopShuttle shuttle = GetAndValidateShuttle(index);
		return shuttle.GetTroops();
	}

	/// <summary>
	/// Replaces the shuttle's troops with the given list at the player's technique levels. Nothing
	/// is sent to the profile here.
	/// </summary>
	public void SaveSquadToIndex(int index, List<TroopTemplate> squad)
	{
		if (index < 0 || index >= _squads.Count)
		{
			return;
		}
		TroopShuttle troopShuttle = GetAndValidateShuttle(index);
		troopShuttle.ClearTroops();
		foreach (TroopTemplate troop in squad)
		{
			int techniqueLevelForTemplate = Profile.Troops.GetTechniqueLevelForTemplate(troop);
			troopShuttle.AddTroop(troop, techniqueLevelForTemplate);
		}
	}

	/// <summary>
	/// True when the slot count from the current power tier exceeds the cached count, for example a
	/// tier giving 3 against a cached 2. False until the count has been cached.
	/// </summary>
	public bool HasNewSquadSlot()
	{
		if (squadCount.HasValue)
		{
			int squadSlotCount = GetSquadSlotCount();
			return squadSlotCount > squadCount;
		}
		return false;
	}

	public void UpdateSquadCount()
	{
		squadCount = GetSquadSlotCount();
	}

	/// <summary>
	/// Walks the tiers in array order and stops at the first whose combinedSquadPower is above the
	/// player's combined power. Without next it returns the last tier passed; with next it returns
	/// that first unmet tier. With thresholds 0, 100, 500 and power 250, it returns 100, or 500
	/// with next. Power at or above every threshold gives the last tier either way; power below the
	/// first gives null without next.
	/// </summary>
	public SquadSlotTemplate GetSquadSlotTemplate(bool next = false)
	{
		SquadSlotTemplate result = null;
		if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.SquadSelect) && Config.Shared.globals.combinedPowerToSquadSlots.Length > 0)
		{
			long combinedPower = Profile.Troops.GetCombinedPower();
			SquadSlotTemplate[] combinedPowerToSquadSlots = Config.Shared.globals.combinedPowerToSquadSlots;
			foreach (SquadSlotTemplate squadSlotTemplate in combinedPowerToSquadSlots)
			{
				if (combinedPower < squadSlotTemplate.combinedSquadPower)
				{
					if (next)
					{
						result = squadSlotTemplate;
					}
					break;
				}
				result = squadSlotTemplate;
			}
		}
		return result;
	}

	/// <summary>
	/// One slot when the feature is off. With it on, the tier's squadSlots, falling back to
	/// globals.squadsAllowed when no tier applies.
	/// </summary>
	private int GetSquadSlotCount()
	{
		int result = 1;
		if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.SquadSelect))
		{
			result = Config.Shared.globals.squadsAllowed;
			SquadSlotTemplate squadSlotTemplate = GetSquadSlotTemplate();
			if (squadSlotTemplate != null)
			{
				result = (int)squadSlotTemplate.squadSlots;
			}
		}
		else
		{
			result = 1;
		}
		return result;
	}

	public int GetSquadCount()
	{
		if (!squadCount.HasValue)
		{
			UpdateSquadCount();
		}
		return squadCount.Value;
	}

	/// <summary>
	/// Rebuilds the saved selections from scratch, one per shuttle in index order, so the saved
	/// array matches the shuttle list. The troop checks pass false so they do not call back into
	/// this method.
	/// </summary>
	public void UpdateBattleSetups()
	{
		ArrayUtils.ClearArray(ref profileExtraTo.squadSelections);
		for (int i = 0; i < _squads.Count; i++)
		{
			TroopShuttle shuttle = _squads[i];
			CheckTroopsForSquad(shuttle, false);
			BattleSetupTO battleSetupTO = CreateBattleSetupTOFromShuttle(shuttle);
			ArrayUtils.AddToArray(ref profileExtraTo.squadSelections, battleSetupTO);
		}
		Profile.SendPreviousBattleSetup();
	}

	public void UpdateBattleSetups(string boostSelected)
	{
		_lastBoostUsed = boostSelected;
		UpdateBattleSetups();
	}

	/// <summary>
	/// Each saved setup carries the current boost and an empty combiner level id.
	/// </summary>
	private BattleSetupTO CreateBattleSetupTOFromShuttle(TroopShuttle shuttle)
	{
		BattleSetupTO battleSetupTO = new BattleSetupTO();
		List<BattleTroopTO> battleTroopTOs = shuttle.GetBattleTroopTOs();
		ArrayUtils.AddToArray(ref battleSetupTO.troops, battleTroopTOs);
		battleSetupTO.selectedBattleBoostId = _lastBoostUsed;
		battleSetupTO.selectedCombinerLevelTemplateId = string.Empty;
		return battleSetupTO;
	}

	/// <summary>
	/// Grows the list with empty shuttles up to the cached count and trims extras from the end. It
	/// saves only if the list changed.
	/// </summary>
	private void CheckShuttles()
	{
		bool changed = false;
		int slotCount = GetSquadCount();
		while (squadCount.HasValue && _squads.Count < squadCount)
		{
			_squads.Add(new TroopShuttle(ActiveShuttleTemplate, _squads.Count));
			changed = true;
		}
		while (_squads.Count > slotCount)
		{
			_squads.RemoveAt(_squads.Count - 1);
			changed = true;
		}
		if (changed)
		{
			UpdateBattleSetups();
		}
	}

	/// <summary>
	/// Works in two steps: the shuttle's own clearing of unavailable troops, then a check against
	/// Profile.Troops. Unavailable troops are collected first and swapped only after the scan. Pass
	/// updateIfChanged false when already inside UpdateBattleSetups.
	/// </summary>
	private void CheckTroopsForSquad(TroopShuttle shuttle, bool updateIfChanged = true)
	{
		bool changed = false;
		if (shuttle != null && shuttle.ClearUnavailableTroops())
		{
			changed = true;
		}
		if (shuttle != null && Profile != null)
		{
			List<TroopTemplate> troops = shuttle.GetTroops();
			List<TroopTemplate> unavailableTroops = new List<TroopTemplate>();
			foreach (TroopTemplate troop in troops)
			{
				if (!Profile.Troops.IsAvailableForBattle(troop, true, false))
				{
					unavailableTroops.Add(troop);
				}
			}
			foreach (TroopTemplate unavailableTroop in unavailableTroops)
			{
				Logger.InfoCh("troops", "Swapping out unavailable troop " + unavailableTroop.id + " from shuttle " + shuttle.GetIndex());
				shuttle.SwapOutUnavailableTroop(unavailableTroop, Profile.Troops);
				changed = true;
			}
		}
		if (updateIfChanged && changed)
		{
			UpdateBattleSetups();
		}
	}

	/// <summary>
	/// Adds highest-level available troops until the shuttle is full or none is found; saves only
	/// if at least one was added.
	/// </summary>
	public bool MaybeFillShuttle(TroopShuttle shuttle)
	{
		bool filled = false;
		if (TroopShuttle.ShouldFillShuttles())
		{
			PlayerTroops troops = Profile.Troops;
			if (troops != null)
			{
				while (!shuttle.IsFull())
				{
					TroopTemplate troopTemplate = shuttle.FindHighestLevelAvailableTroop(troops);
					if (troopTemplate == null)
					{
						break;
					}
					shuttle.AddTroop(troopTemplate, troops.GetTechniqueLevelForTemplate(troopTemplate));
					filled = true;
				}
			}
		}
		if (filled)
		{
			Logger.InfoCh("troops", "Filled shuttle " + shuttle.GetIndex());
			UpdateBattleSetups();
		}
		return filled;
	}

	public bool MaybeClearShuttle(TroopShuttle shuttle)
	{
		bool cleared = false;
		if (TroopShuttle.ShouldEmptyShuttles())
		{
			Logger.InfoCh("troops", "Clearing shuttle " + shuttle.GetIndex());
			shuttle.ClearTroops();
			cleared = true;
			UpdateBattleSetups();
		}
		return cleared;
	}

	public bool MaybeEmptyOrFillShuttle(TroopShuttle shuttle)
	{
		// The fill is tried only when the shuttle was not cleared.
		return MaybeClearShuttle(shuttle) || MaybeFillShuttle(shuttle);
	}

	/// <summary>
	/// Any access through here may swap troops and, if it does, save all setups.
	/// </summary>
	private TroopShuttle GetAndValidateShuttle(int index)
	{
		TroopShuttle troopShuttle = _squads[index];
		CheckTroopsForSquad(troopShuttle);
		return troopShuttle;
	}
}
