using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// Runs a battle from the first deploy to its result. The battle clock starts with the first unit
/// on the field; a short countdown, then the battle runs until the village is destroyed, the time
/// is up, the attacker has nothing left to fight with or gives up. It winds down for a moment so
/// shots in the air land, then the result stands.
/// </summary>
public class BattleDirector : TileWorldComponent
{
	/// <summary>
	/// Length of a battle, from the first deploy.
	/// </summary>
	public const float BATTLE_SECONDS = 180f;

	/// <summary>
	/// Time the battle winds down for before its result stands.
	/// </summary>
	private const float STOPPING_SECONDS = 1f;

	private readonly float countdownSeconds;
	private float countdownLeft;
	private float stoppingLeft;
	private bool started;
	private bool endRequested;
	private bool castleDestroyed;
	private readonly List<TileEntity> destroyables = new List<TileEntity>();

	public event Action<BattleDirectorStage> StageChanged;

	public event Action OnRetreat;

	public event Action OnCastleDestroyed;

	public event Action OnDeployableClassIdsSet;

	public BattleDirector() : this(3f)
	{
	}

	/// <summary>
	/// The countdown runs between the first deploy and the battle proper; replays skip it.
	/// </summary>
	public BattleDirector(float countdownSeconds)
	{
		this.countdownSeconds = countdownSeconds;
		StolenResources = new StoredResources();
		SaveState = BattleSaveState.None;
	}

	public BattleDirectorStage Stage { get; private set; }

	public WorldSetup Setup
	{
		get { return base.Setup; }
	}

	/// <summary>
	/// Set while recorded inputs of an interrupted battle are played again to restore it.
	/// </summary>
	public bool IsRestoring { get; set; }

	/// <summary>
	/// Starts the battle without waiting for a deploy (a level where the user defends).
	/// </summary>
	public bool StartImmediately { get; set; }

	public BattleSaveState SaveState { get; set; }

	/// <summary>
	/// What the attacker has taken from the village so far.
	/// </summary>
	public StoredResources StolenResources { get; private set; }

	public float TimeSinceStart { get; private set; }

	public float TimeRemaining
	{
		get { return Mathf.Max(0f, BATTLE_SECONDS - TimeSinceStart); }
	}

	public DateTime ServerTimeFinished { get; private set; }

	public bool UserRetreated { get; private set; }

	public bool FinishImminent
	{
		get { return Stage == BattleDirectorStage.Stopping || (started && TimeRemaining < 10f); }
	}

	public bool WinFromCastleDestroy
	{
		get { return castleDestroyed; }
	}

	/// <summary>
	/// The attacker wins by taking the castle or half the village.
	/// </summary>
	public bool AttackerWon
	{
		get { return castleDestroyed || GetDestructionDonePercent() >= 50; }
	}

	public bool UserOnAttack
	{
		get { return Setup.UserPlayer != null && Setup.UserPlayer == Setup.Attacker; }
	}

	public bool UserWon
	{
		get { return UserOnAttack ? AttackerWon : !AttackerWon; }
	}

	public bool DidUserOrAllyWin()
	{
		return UserWon;
	}

	/// <summary>
	/// Troop classes that may be deployed in this battle; none listed means any.
	/// </summary>
	public List<string> DeployableClassIds { get; private set; }

	public int MaxSquadPower { get; private set; }

	public int SelectedSquadPower { get; private set; }

	/// <summary>
	/// 0 to 1: the share of the village destroyed.
	/// </summary>
	public float DestructionDone
	{
		get
		{
			if (destroyables.Count == 0)
			{
				return 0f;
			}
			int destroyed = 0;
			foreach (TileEntity entity in destroyables)
			{
				if (entity.IsRemoved || entity.Status.Dead)
				{
					destroyed++;
				}
			}
			return (float)destroyed / destroyables.Count;
		}
	}

	/// <summary>
	/// Whole percent, rounded down.
	/// </summary>
	public int GetDestructionDonePercent()
	{
		if (destroyables.Count == 0)
		{
			return 0;
		}
		int destroyed = 0;
		foreach (TileEntity entity in destroyables)
		{
			if (entity.IsRemoved || entity.Status.Dead)
			{
				destroyed++;
			}
		}
		return destroyed * 100 / destroyables.Count;
	}

	public override void InitialEntitiesPopulated()
	{
		EntityOwner defender = World.DefensiveOwner;
		foreach (TileEntity entity in World.Entities.Entities)
		{
			BuildingTemplate building = entity.TemplateAsBuilding;
			if (building != null && entity.Owner == defender && !entity.IsWall() && building.type != BuildingType.Obstacle && entity.Status.MaxHealth > 0f)
			{
				destroyables.Add(entity);
			}
		}
		if (defender != null)
		{
			defender.OwnedEntityKilled += HandleDefenderEntityKilled;
		}
		if (World.OffensiveOwner != null)
		{
			World.OffensiveOwner.OwnedEntityAdded += HandleAttackerEntityAdded;
			World.OffensiveOwner.ResourceGained += (type, amount) => StolenResources.Add(type, amount);
		}
		UserProfile profile = Setup.Attacker == null ? null : Setup.Attacker.Profile as UserProfile;
		if (profile != null)
		{
			MaxSquadPower = profile.Troops.GetMaxSquadPower();
			SelectedSquadPower = profile.Squads.GetCurrentSquadPower();
		}
	}

	private void HandleDefenderEntityKilled(TileEntity entity)
	{
		if (!castleDestroyed && entity.TemplateAsBuilding != null && EntityConfigUtils.GetBuildingType(entity.TemplateAsBuilding) == BuildingType.Castle)
		{
			castleDestroyed = true;
			if (OnCastleDestroyed != null)
			{
				OnCastleDestroyed();
			}
		}
	}

	private void HandleAttackerEntityAdded(TileEntity entity)
	{
		if (!started && entity.IsUnit)
		{
			StartBattle();
		}
	}

	public bool HasDeployedTroops()
	{
		return started;
	}

	private void StartBattle()
	{
		started = true;
		countdownLeft = countdownSeconds;
		// The defence wakes up (the castle's view plays its activation) as the first unit lands.
		SetStage(BattleDirectorStage.Ready);
		SetStage(countdownSeconds > 0f ? BattleDirectorStage.Countdown : BattleDirectorStage.Running);
	}

	public void SetDeployableClassIds(List<string> classIds)
	{
		DeployableClassIds = classIds;
		if (OnDeployableClassIdsSet != null)
		{
			OnDeployableClassIdsSet();
		}
	}

	/// <summary>
	/// The player gives up; the end is sent as an input, so replays end where the battle did.
	/// </summary>
	public void Retreat()
	{
		if (World.InputProvider != null && Stage < BattleDirectorStage.Stopping)
		{
			World.InputProvider.AddBattleEnded();
		}
	}

	public void OnEndedInput()
	{
		if (Stage >= BattleDirectorStage.Stopping)
		{
			return;
		}
		UserRetreated = UserOnAttack;
		if (OnRetreat != null)
		{
			OnRetreat();
		}
		endRequested = true;
	}

	/// <summary>
	/// While the player aims a technique, the battle runs slower (when the feature says so).
	/// </summary>
	public void DraggingSpellChange(bool dragging)
	{
		WorldView view = WorldView.Current;
		if (view == null || view.World != World || !GameFeatures.Instance.Technique_TickRateEnabled)
		{
			return;
		}
		if (dragging)
		{
			view.AddTickRateMultiplier(TickRateModifier.Technique, GameFeatures.Instance.Technique_TickRate);
		}
		else
		{
			view.RemoveTickRateMultiplier(TickRateModifier.Technique);
		}
	}

	/// <summary>
	/// Time matters only while the battle runs.
	/// </summary>
	public bool ShouldCareAboutTime()
	{
		return started && Stage < BattleDirectorStage.Stopping;
	}

	public int GetEventPointsOrPotentialEventPoints(bool committing)
	{
		if (committing && !UserWon)
		{
			return 0;
		}
		return Setup.GetEventPointsOnWin();
	}

	public override void Tick(float deltaTime)
	{
		if (!started && StartImmediately)
		{
			StartBattle();
		}
		switch (Stage)
		{
		case BattleDirectorStage.Countdown:
			TimeSinceStart += deltaTime;
			countdownLeft -= deltaTime;
			if (countdownLeft <= 0f)
			{
				SetStage(BattleDirectorStage.Running);
			}
			CheckForEnd();
			break;
		case BattleDirectorStage.Running:
			TimeSinceStart += deltaTime;
			CheckForEnd();
			break;
		case BattleDirectorStage.Stopping:
			stoppingLeft -= deltaTime;
			if (stoppingLeft <= 0f)
			{
				ServerTimeFinished = World.ServerTimeAtTick;
				World.WorldSession.RecordLog("RESULT d:{0} w:{1}", GetDestructionDonePercent(), AttackerWon);
				SetStage(BattleDirectorStage.POST_BATTLE);
				// A replay stays finished, so its session can check it against the original when
				// it is left; another battle's result is complete at once, before the result
				// screen pauses the world.
				if (!(Setup is ReplayWorldSetup))
				{
					SetStage(BattleDirectorStage.CompleteAndGapResolved);
				}
			}
			break;
		case BattleDirectorStage.NotStarted:
			if (endRequested)
			{
				stoppingLeft = 0f;
				SetStage(BattleDirectorStage.Stopping);
			}
			break;
		}
	}

	private void CheckForEnd()
	{
		if (endRequested || GetDestructionDonePercent() >= 100 || TimeSinceStart >= BATTLE_SECONDS || AttackerHasNothingLeft())
		{
			stoppingLeft = STOPPING_SECONDS;
			SetStage(BattleDirectorStage.Stopping);
		}
	}

	/// <summary>
	/// No unit of the attacker on the field, none left to deploy and no combiner to come.
	/// </summary>
	private bool AttackerHasNothingLeft()
	{
		EntityOwner attacker = World.OffensiveOwner;
		if (attacker == null || attacker.TroopCount > 0)
		{
			return false;
		}
		WorldAttackerState state = World.AttackerState;
		if (state == null)
		{
			return true;
		}
		if (state.CombinerActive || (state.Combiner != null && state.CanSpendCombiner(state.Combiner)))
		{
			return false;
		}
		TroopShuttle shuttle = state.Shuttle;
		if (shuttle != null)
		{
			foreach (TroopTemplate troop in shuttle.GetTroops())
			{
				if (state.CanSpendTroop(troop))
				{
					return false;
				}
			}
		}
		return true;
	}

	private void SetStage(BattleDirectorStage stage)
	{
		if (Stage == stage)
		{
			return;
		}
		// Not in the determinism log: a replay skips the countdown, so its stages come at other
		// ticks while the battle itself runs the same.
		Stage = stage;
		if (StageChanged != null)
		{
			StageChanged(stage);
		}
	}
}
