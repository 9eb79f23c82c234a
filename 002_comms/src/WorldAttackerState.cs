/*
 * Tracks the attacking side's battle resources: mana, the troop shuttle, a single boost and a
 * single combiner use. CalcStartingMana sets the opening mana from the battle config plus building
 * bonuses. GiveOffMana adds mana from entities not friendly to the offensive owner, sharing it
 * among registered mana-aware entities; SetWorld registers this object among them. The shuttle is
 * built lazily from Setup or from a replay, and PopulateToSetupTo writes troops, boost and
 * combiner back into a replay. Deploying a combiner removes and snapshots every attacker troop,
 * spawns the combiner after a delay, and restores the troops once the combiner is killed.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;

public class WorldAttackerState : TileWorldComponent, ManaAwareWorldComponent, ManaAwareEntity
{
	/// <summary>
	/// Raised with the requested amount, not the clamped change, so listeners may see more than
	/// Mana actually rose.
	/// </summary>
	public event System.Action<int, TileEntity> ManaAdded;
	public event System.Action<int> ManaRemoved;
	public event System.Action ManaGivenChanged;
	public event System.Action TroopsGivenChanged;
	public event System.Action<BattleBoost> BoostCasted;
	public event System.Action<TileEntity> CombinerTroopPreDeployed;
	public event System.Action<TileEntity> CombinerTroopKilled;
	public event System.Action<TileEntity> TroopRemovedForCombiner;
	public event System.Action<TileEntity> TroopReturnedAfterCombiner;
	
	/// <summary>
	/// AddMana clamps this to 0..MaxMana, while SpendMana subtracts the amount as given.
	/// </summary>
	public int Mana { get; private set; }
	public int MaxMana { get; private set; }
	public int ManaSpent { get; private set; }
	/// <summary>
	/// Sums requested amounts, including any part lost to the clamp: with Mana 28 and MaxMana 30,
	/// AddMana(5) leaves Mana at 30 but raises ManaEarned by 5.
	/// </summary>
	public int ManaEarned { get; private set; }
	
	/// <summary>
	/// Set by QueueCombinerTroop and cleared at the end of ReturnTroopsTask; while it is set,
	/// CanSpendTroop returns false.
	/// </summary>
	public bool CombinerActive { get; private set; }

	
	private List<OwnedBoost> boostsAvailable = new List<OwnedBoost>();
	private BattleBoost boostUsed;

	public IManaDisplay ManaDisplay;
	private bool useSetupTroops = true;
	/// <summary>
	/// Once SpendCombiner sets this, no further combiner can be spent; the checks do not look at
	/// which template is passed.
	/// </summary>
	private bool CombinerSpent;
	private TileEntity _combinerTroop;
	/// <summary>
	/// Null both before any combiner is deployed and after the deployed one dies.
	/// </summary>
	public TileEntity ActiveCombinerTroop
	{
		get
		{
			return (_combinerTroop == null || !_combinerTroop.Status.Alive) ? null : _combinerTroop;
		}
	}
	
	/// <summary>
	/// RegisterManaAware keeps this list free of duplicates.
	/// </summary>
	private List<ManaAwareEntity> manaAwareEntities = new List<ManaAwareEntity>();
	/// <summary>
	/// Each troop template can be deployed only once per battle, because CanSpendTroop rejects
	/// templates already in this list.
	/// </summary>
	private List<TroopTemplate> TroopsSpent = new List<TroopTemplate>();
	/// <summary>
	/// Filled by DeployCombinerTask and emptied by ReturnTroopsTask after the stored troops are
	/// recreated.
	/// </summary>
	private List<TroopStateStore> TroopsRemoved;
		
	private TroopShuttle _shuttle;

	/// <summary>
	/// Copies the setup boosts into a fresh list, so later changes do not alter Setup's list. It
	/// then computes starting mana and registers this object so that GiveOffMana gives it a share.
	/// </summary>
	public override void SetWorld(TileWorld world)
	{
		base.SetWorld(world);
		
		boostsAvailable = new List<OwnedBoost>();
		if (Setup.BoostsAvailable != null)
		{
			foreach (var boost in Setup.BoostsAvailable)
			{
				boostsAvailable.Add(boost);
			}
		}
		
		CalcStartingMana();
		RegisterManaAware(this);
	}
	
	/// <summary>
	/// Rebuilds the shuttle from a replay. The first troop whose template and shuttle both resolve
	/// fixes which shuttle is used. Troops naming any other shuttle id are logged and left out, and
	/// troops with an unknown template are skipped.
	/// </summary>
	public void PopulateFromSetupTo(BattleReplayTO replay)
	{
		_shuttle = null;
		foreach (var troop in replay.troops)
		{
			TroopTemplate template = Config.Shared.GetTroopById(troop.troopConfigId);
			if (template != null)
			{
				if (_shuttle == null)
				{
					var shuttleTemp = Config.Shared.GetShuttleTemplateById(troop.shuttleId);
					if (shuttleTemp != null)
					{
						_shuttle = new TroopShuttle(shuttleTemp, shuttleTemp.index);
					}
				}
				if (_shuttle != null)
				{
					if (_shuttle.template.id == troop.shuttleId)
					{
						_shuttle.AddTroop(template, troop.techniqueLevel);
					}
					else
					{
						Logger.Warn("Troops with multiple shuttle ids detected: "+troop.shuttleId+" "+troop.troopConfigId);
					}
						
				}
				else
					Logger.Warn ("Shuttle for troop not found: "+troop.shuttleId);
			}
			else
				Logger.Warn ("Troop template not found: "+troop.troopConfigId);
		}
	}
	
	/// <summary>
	/// Reads from World.AttackerState, not this instance. replay.troops is left untouched when
	/// there is no shuttle. The combiner is written as an empty string when none is set.
	/// </summary>
	public BattleReplayTO PopulateToSetupTo(BattleReplayTO replay)
	{
		replay.configVersion = Config.WorldConfig.battleConfigVersion;
		replay.engineVersion = 16;
		TroopShuttle shuttle = World.AttackerState.Shuttle;
		
		if (shuttle != null)
		{
			List<BattleTroopTO> troopAndLevel = shuttle.GetBattleTroopTOs();
		
			replay.troops = troopAndLevel.ToArray();
			
		}
		
		if (World.AttackerState.boostUsed != null)
		{
			ArrayUtils.AddToArray(ref replay.boostsUsed, World.AttackerState.boostUsed.id);
		}
		
		replay.combinerUsed = World.AttackerState.Combiner == null ? string.Empty : World.AttackerState.Combiner.id;
		return replay;
	}
	
	/// <summary>
	/// Recomputes starting mana after the setup changes.
	/// </summary>
	public void SetTitanFromSetup()
	{
		CalcStartingMana();
	}
	
	/// <summary>
	/// Sets Mana to the config's starting mana plus bonusStartMana from each building in the
	/// attacker's own world, by adding the difference. For example, Mana 12 and a target of 18
	/// gives AddMana(6). A target of 35 is clamped to 30. With Mana 20 and a target of 18,
	/// AddMana(-2) also lowers ManaEarned by 2.
	/// </summary>
	private void CalcStartingMana()
	{
		MaxMana = 30;//Hard code to 30
		int startingMana = Config.Shared.battleConfig.startingMana;
		
		if (Setup != null
			&& Setup.Attacker != null
			&& Setup.Attacker.Profile != null 
			&& Setup.Attacker.Profile.World != null)
		{
			var entities = Setup.Attacker.Profile.World.Entities;
			if (entities != null)
			{
				foreach(TileEntity entity in entities.Entities)
				{
					if (entity.TemplateAsBuilding != null)
					{
						startingMana += entity.TemplateAsBuilding.bonusStartMana;
					}
				}
			}
		}
		
		// Fires before the mana actually changes.
		if (ManaGivenChanged != null)
		{
			ManaGivenChanged();
		}
		
		AddMana(startingMana - Mana);
	}
	
	/// <summary>
	/// Built on first access and cached until SetupTroopChanged clears it. If GetTroopsFromUser is
	/// off, this logs an error and returns null. If Setup has no shuttle, it stays null and the
	/// build is retried on the next read.
	/// </summary>
	public TroopShuttle Shuttle
	{
		get
		{
			if (_shuttle == null)
			{
				if (!World.Setup.GetTroopsFromUser)
				{
					Logger.Error(LogCategory.Common, "Squad given is blank because GetSquadsFromUser is not set. Are you not populating the BattleReplayTO ?");
					return null;
				}
				
				if (useSetupTroops)
				{
					if (Setup.Shuttle != null)
					{
						_shuttle = new TroopShuttle(Setup.Shuttle.template, 0);
						var dict = Setup.Shuttle.GetTroopsAndLevels();
						
						foreach (var troopTemplate in dict.Keys)
						{
							_shuttle.AddTroop(troopTemplate, dict[troopTemplate]);
						}
					}
				}
			}
			
			return _shuttle;
		}
	}
	
	/// <summary>
	/// Clears the cached shuttle so the next Shuttle read rebuilds it from Setup. This is only
	/// allowed while there is no battle director, the director is inactive, or a tutorial script is
	/// running.
	/// </summary>
	public void SetupTroopChanged()
	{
		if (!World.Setup.GetTroopsFromUser)
		{
			return;
		}
		//Can't change troops choice after battle
		if (World.BattleDirector == null || World.BattleDirector.Stage == BattleDirectorStage.Inactive || World.Setup.HasTutorialScript())
		{
			_shuttle = null;
			
			if (TroopsGivenChanged != null)
			{
				TroopsGivenChanged();
			}
		}
		else
		{
			Logger.ErrorCh("tileworld", LogCategory.Common, "Trying to change squad after battle is started");
		}
	}
	
	public void RegisterManaAware(ManaAwareEntity component)
	{
		if (!manaAwareEntities.Contains(component))
		{
			manaAwareEntities.Add(component);
		}
	}
	
	public void UnregisterManaAware(ManaAwareEntity component)
	{
		manaAwareEntities.Remove(component);
	}
	
	/// <summary>
	/// Every registered entity that accepts the mana receives the full list of accepting entities,
	/// so each can work out its own share. This class's AbsorbMana adds the whole amount.
	/// </summary>
	public void GiveOffMana(TileEntity giver, int mana)
	{
		if (giver.Owner.IsFriendly(World.OffensiveOwner))
		{
			return;
		}
		List<ManaAwareEntity> shares = manaAwareEntities.FindAll(e => e.CanAbsorbMana(giver, mana));
		foreach (var e in shares)
		{
			e.AbsorbMana(giver, mana, shares);
		}
	}
	
	public bool CanAbsorbMana(TileEntity giver, int mana)
	{
		return true;
	}
	
	public void AbsorbMana(TileEntity giver, int totalManaAmount, List<ManaAwareEntity> shares)
	{
		// The share is the entire amount, and a zero amount is skipped.
		int minShare = totalManaAmount;
		if (minShare != 0)
		{
			AddMana(minShare, giver);
		}
	}
	

	/// <summary>
	/// A giver whose status blocks mana adds nothing and raises no event. A null giver, as used for
	/// starting mana, is never blocked.
	/// </summary>
	public void AddMana(int manaEarned, TileEntity giver = null)
	{
		if (giver != null && giver.Status.BlockMana)
		{
			return;
		}
		ManaEarned += manaEarned;
		Mana = Mathf.Clamp(Mana + manaEarned, 0, MaxMana);
		if (ManaAdded != null)
		{
			ManaAdded(manaEarned, giver);
		}
	}
	
	
	/// <summary>
	/// Passing null returns false and leaves the combiner unspent.
	/// </summary>
	public bool SpendCombiner(CombinerLevelTemplate combiner)
	{
		if (combiner != null)
		{
			if(CanSpendCombiner(combiner))
			{
				CombinerSpent = true;
				return true;
			}
		}
		return false;
	}
	
	//Combiners
	public bool CanSpendCombiner(CombinerLevelTemplate t)
	{
		return !CombinerSpent;
	}
	
	public bool HasSpentCombiner(CombinerLevelTemplate t)
	{
		return CombinerSpent;
	}
	
	/// <summary>
	/// Passing null returns false. Success records the template, so it cannot be spent again.
	/// </summary>
	public bool SpendTroop(TroopTemplate t)
	{
		if (t != null)
		{
			if (CanSpendTroop(t))
			{
				TroopsSpent.Add(t);
				return true;
			}
		}
		return false;
	}
	
	public bool CanSpendTroop(TroopTemplate t)
	{
		return !TroopsSpent.Contains(t) && !CombinerActive;
	}
	
	public bool HasSpentTroop(TroopTemplate t)
	{
		return TroopsSpent.Contains(t);
	}
	
	/// <summary>
	/// Returns false when there is no entity or no technique; otherwise the technique decides,
	/// based on the current Mana.
	/// </summary>
	public bool HasEnoughManaForTechnique(TileEntity troopEntity, string techniqueId = "")
	{
		if (troopEntity != null && troopEntity.Technique != null)
		{
			return troopEntity.Technique.CanDoTechnique(Mana, techniqueId);
		}
		
		return false;
	}
	
	/// <summary>
	/// Has no floor and no enough-mana check, so ManaSpent sums every requested amount.
	/// </summary>
	public void SpendMana(int mana)
	{
		Mana -= mana;
		ManaSpent += mana;
		if (ManaRemoved != null)
		{
			ManaRemoved(mana);
		}
	}
	
	/// <summary>
	/// There is only one shuttle, so this returns it whole if it carries a troop with this id.
	/// </summary>
	public TroopShuttle GetShuttleForTroop(string troopId)
	{
		TroopShuttle shuttle = Shuttle;
		if (shuttle != null)
		{
			foreach(TroopTemplate troop in shuttle.GetTroops())
			{
				if(troop.id == troopId)
				{
					return shuttle;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Only the first boost of a battle succeeds; later attempts are recorded in the session log.
	/// The boost is not checked against boostsAvailable.
	/// </summary>
	public bool SpendBoost(BattleBoost boost)
	{
		bool can = CanSpendBoost();
		if (can)
		{
			boostUsed = boost;
			if (BoostCasted != null)
			{
				BoostCasted(boost);
			}
			return true;
		}
		else
		{
			World.WorldSession.RecordLog("FAILED boost: {0}", boost.id);
		}
		
		return false;
	}
	
	public bool CanSpendBoost()
	{
		return boostUsed == null;
	}
	
	public List<OwnedBoost> GetAvailableBoosts()
	{
		return boostsAvailable;
	}
	
	public BattleBoost GetBoostUsed()
	{
		return boostUsed;
	}
	
	/// <summary>
	/// Finds the template by id in the shuttle, whether or not it has already been spent.
	/// </summary>
	public TroopTemplate GetDeployableTroop(string troopId)
	{
		TroopShuttle shuttle = Shuttle;
		if (shuttle != null)
		{
			foreach(TroopTemplate troop in shuttle.GetTroops())
			{
				if(troop.id == troopId)
				{
					return troop;
				}
			}
		}
		return null;
	}
	
	//Combiners: This uses a bunch of temp lists, and logic is rather roundabout, but works
	
	private class TroopStateStore
	{
		/// <summary>
		/// Snapshot of one removed troop, holding enough data to recreate it after the combiner
		/// dies.
		/// </summary>
		public TroopTemplate Template;
		public Vector2 Position;
		public Vector2 Facing;
		public int TechniqueLevel;
		public float Health;
		public int TimesTechniqueDone;
	}
	
	/// <summary>
	/// CombinerActive is set at once, so troop deployment is blocked through the spawn delay as
	/// well. The deployment runs as a task on the offensive owner.
	/// </summary>
	public void QueueCombinerTroop(TileEntity entity)
	{
		CombinerActive = true;
		World.OffensiveOwner.StartTask(DeployCombinerTask(entity));
	}
	
	private System.Collections.IEnumerator DeployCombinerTask(TileEntity combinerTroop)
	{
		EntityOwner owner = World.OffensiveOwner;
		_combinerTroop = combinerTroop;
		TroopsRemoved = new List<TroopStateStore>();
		//Remove all existing troops on screen
		World.Entities.ForEachEntity((TileEntity e) =>
			{
				if (e.Owner == owner && e.Template is TroopTemplate)
				{
					// A troop that is mid-technique is stored at the position where that technique
					// began, not at its current position.
					Vector3 position = e.CenterPosition;
					EntityTechnique tech = e.Technique;
					if (tech != null && tech.TechniqueIsInProgress())
					{
						position = tech.StartingPosition;
					}
			
					TroopsRemoved.Add(
					new TroopStateStore() 
					{ 
						Template = e.TemplateAsTroop,
						Position = position,
						Facing = e.Position.LastFacing,
						TechniqueLevel = (e.Technique == null) ? 1 : e.Technique.TechniqueLevel,
						Health = e.Status.Health,
						TimesTechniqueDone = (e.Technique == null) ? 0 : e.Technique.NumTimesTechniqueDone
											});
					// The event fires before Remove, so handlers receive the entity while it is
					// still in the world.
					if (TroopRemovedForCombiner != null)
					{
						TroopRemovedForCombiner(e);
					}
					e.Remove();
				}
				return true;
			}, true);

		if (CombinerTroopPreDeployed != null)
		{
			CombinerTroopPreDeployed(_combinerTroop);
		}
		
		// The combiner enters the world only after this delay.
		yield return GameFeatures.Instance.Battle_CombinerSpawnDelay;
		
		World.Entities.Add(_combinerTroop);
		
		var ent = _combinerTroop.FindComponent<EntityEntranceCombiner>();
		if (ent != null)
		{
			ent.StartEntrance();
		}
		
		// The return of the stored troops is triggered by this kill subscription, not by a timer.
		_combinerTroop.Status.Killed += OnDeployedCombinerTroopKilled;
	}
	
	private void OnDeployedCombinerTroopKilled(EntityStatus status)
	{
		World.OffensiveOwner.StartTask(ReturnTroopsTask(status.Entity));
	}
	
	/// <summary>
	/// Null when there is no Setup.
	/// </summary>
	public CombinerLevelTemplate Combiner { 
		get {
			return Setup == null ? null : Setup.Combiner;
		}
	}
	
	/// <summary>
	/// After a delay, each stored troop is recreated with a fresh id and given back its level,
	/// position, facing and technique count. Health is set only after the entity is added to the
	/// world. The list is then cleared, the kill event fires, and troop spending reopens.
	/// </summary>
	private System.Collections.IEnumerator ReturnTroopsTask(TileEntity combinerTroop)
	{
		yield return GameFeatures.Instance.Battle_CombinerReturnTroopDelay;
		if (TroopsRemoved != null)
		{
			foreach (var troopData in TroopsRemoved)
			{
				TileEntity troopEntity = World.Factory.Create(troopData.Template, World.OffensiveOwner, World.Factory.GenerateId());
				if (troopEntity.Technique != null)
				{
					troopEntity.Technique.SetTechniqueLevel(troopData.TechniqueLevel);
				}
		
				troopEntity.Position.SetCenterPosition(troopData.Position);
				troopEntity.Position.FaceVector(troopData.Facing);
				
				var tech = troopEntity.Technique;
				if (tech != null)
				{
					tech.NumTimesTechniqueDone = troopData.TimesTechniqueDone;
				}
							
				World.Entities.Add(troopEntity);
				troopEntity.Status.SetHealth(troopData.Health);
								
				if (TroopReturnedAfterCombiner != null)
				{
					TroopReturnedAfterCombiner(troopEntity);
				}
		
			}
			TroopsRemoved.Clear();
		}
		if (CombinerTroopKilled != null)
		{
			CombinerTroopKilled(combinerTroop);
		}
		CombinerActive = false;
	}
}
