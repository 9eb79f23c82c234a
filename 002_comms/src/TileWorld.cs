using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// A world of tiles and entities, built from a WorldSetup and run in fixed steps of
/// Constants.WORLD_DELTA_TIME. Each step ticks the world's components in the order they were added
/// (the entities among them); nothing in a step reads Unity time or Unity randomness, so the same
/// setup fed the same inputs plays out the same way.
/// </summary>
public class TileWorld
{
	/// <summary>
	/// Every world draws from the same seed, so a replay draws what its battle drew.
	/// </summary>
	private const int RANDOM_SEED = 0x5EED;

	private static TileWorld primary;

	private readonly List<TileWorldComponent> components = new List<TileWorldComponent>();
	private float unsteppedTime;
	private DateTime serverTimeAtStart;
	private int strongholdBuildings;

	/// <summary>
	/// The world the player looks at and acts in; the components of the world that stops being
	/// primary and of the new one are told, the new one's once a view is up (a view that comes up
	/// for the primary world tells them then).
	/// </summary>
	public static TileWorld Primary
	{
		get { return primary; }
		set
		{
			if (primary == value)
			{
				return;
			}
			TileWorld previous = primary;
			primary = value;
			if (previous != null)
			{
				previous.ForEachComponent<TileWorldComponent>(c => c.OnDemotedFromPrimaryWorld());
			}
			if (value != null && WorldView.Current != null)
			{
				value.ForEachComponent<TileWorldComponent>(c => c.OnPromotedToPrimaryWorld());
			}
		}
	}

	public TileWorld(WorldSetup setup)
	{
		Setup = setup;
		Random = new TileRandom(RANDOM_SEED);
		UnSyncedRandom = new TileRandom(Environment.TickCount);
		Tiles = new TileMap(this, setup.Width, setup.Height);
		Inputs = new WorldInputs(this);
		serverTimeAtStart = setup.StartingServerTimeStamp > 0 ? DateUtils.UnixTimeStampToDateTime(setup.StartingServerTimeStamp) : ServerTime.Instance.GetCurrentTime();

		Owners = new WorldEntityOwners();
		Add(Owners);
		Entities = new WorldEntities();
		Add(Entities);
		Decollider = new TileWorldEntityDecollider();
		Add(Decollider);
		AbilitiesCaster = new AbilityCaster();
		Add(AbilitiesCaster);
		EffectsCaster = new EffectsFactory();
		Add(EffectsCaster);
		Factory = (EntityFactory)Activator.CreateInstance(setup.Factory ?? typeof(BattleEntityFactory));
		Add(Factory);
		WorldSession = (WorldSession)Activator.CreateInstance(setup.WorldSession ?? typeof(WorldSession));
		Add(WorldSession);
		Triggers = new WorldTriggers();
		Add(Triggers);
		DisplayBridge = new WorldDisplayBridge();
		Add(DisplayBridge);
		InputProcessor = new InputProcessor();
		Add(InputProcessor);
		Add(new WorldDeterminism());
		if (!setup.IsPeaceful)
		{
			Add(new DeployabilityMap());
		}

		setup.AttachWorldComponents(this);

		foreach (WorldPlayerInfo player in setup.Players)
		{
			Owners.AddOwner(Factory.CreatePlayerEntity(player));
		}

		// Layout entities are built inside the engine, so what they draw and log counts as part of
		// the world's run.
		WithinEngine = true;
		Factory.PopulateFromLayoutTO(setup.Layout);
		if (setup.Raidable != null)
		{
			Factory.ApplyRaidableResources(setup.Raidable);
		}
		WithinEngine = false;

		foreach (TileEntity entity in Entities.Entities)
		{
			BuildingTemplate building = entity.TemplateAsBuilding;
			if (building != null && entity.Owner == DefensiveOwner && building.defensiveValue > 0 && !entity.IsWall())
			{
				strongholdBuildings++;
			}
		}

		ForEachComponent<TileWorldComponent>(c => c.InitialEntitiesPopulated());
	}

	public WorldSetup Setup { get; private set; }

	public BattleWorldSetup BattleSetup
	{
		get { return Setup as BattleWorldSetup; }
	}

	public TileMap Tiles { get; private set; }

	public WorldInputs Inputs { get; private set; }

	public TileRandom Random { get; private set; }

	/// <summary>
	/// For what the simulation does not depend on (looks, spreads of effects in views).
	/// </summary>
	public TileRandom UnSyncedRandom { get; private set; }

	public WorldEntityOwners Owners { get; private set; }

	public WorldEntities Entities { get; private set; }

	public TileWorldEntityDecollider Decollider { get; private set; }

	public AbilityCaster AbilitiesCaster { get; private set; }

	public EffectsFactory EffectsCaster { get; private set; }

	public EntityFactory Factory { get; private set; }

	public WorldSession WorldSession { get; private set; }

	public WorldTriggers Triggers { get; private set; }

	public WorldDisplayBridge DisplayBridge { get; private set; }

	public InputProcessor InputProcessor { get; private set; }

	public InputProvider InputProvider { get; private set; }

	public WorldAttackerState AttackerState { get; private set; }

	public BattleDirector BattleDirector { get; private set; }

	public WorldEditor Editor { get; private set; }

	public EntityOwner DefensiveOwner
	{
		get { return Owners.GetOwner(WorldSetup.DEFENDER_IDX); }
	}

	public EntityOwner OffensiveOwner
	{
		get { return Owners.GetOwner(WorldSetup.ATTACKER_IDX); }
	}

	public uint TickNumber { get; set; }

	public float TickDeltaTime
	{
		get { return Constants.WORLD_DELTA_TIME; }
	}

	/// <summary>
	/// A paused world does not step; time passed while paused is not made up later.
	/// </summary>
	public bool Paused
	{
		get { return paused; }
		set
		{
			if (paused != value)
			{
				paused = value;
				if (PauseChanged != null)
				{
					PauseChanged(value);
				}
			}
		}
	}

	private bool paused;

	public event Action<bool> PauseChanged;

	/// <summary>
	/// True while a step (or the building of the layout) runs.
	/// </summary>
	public bool WithinEngine { get; private set; }

	/// <summary>
	/// Unity time when the last step ran, for views that draw between steps.
	/// </summary>
	public float AppTimeAtTick { get; private set; }

	/// <summary>
	/// Server time of the current step, counted in steps from the world's start.
	/// </summary>
	public DateTime ServerTimeAtTick
	{
		get { return serverTimeAtStart.AddSeconds(TickNumber * (double)TickDeltaTime); }
	}

	/// <summary>
	/// Adds the component and keeps the world's shortcuts to it.
	/// </summary>
	public void Add(TileWorldComponent component)
	{
		if (component is InputProvider && InputProvider == null)
		{
			InputProvider = (InputProvider)component;
		}
		if (component is WorldAttackerState)
		{
			AttackerState = (WorldAttackerState)component;
		}
		if (component is BattleDirector)
		{
			BattleDirector = (BattleDirector)component;
		}
		if (component is WorldEditor)
		{
			Editor = (WorldEditor)component;
		}
		AddWithoutHelpers(component);
	}

	/// <summary>
	/// Adds the component without making it one of the world's shortcuts, so a second input
	/// provider can feed the world while the first still takes the player's inputs.
	/// </summary>
	public void AddWithoutHelpers(TileWorldComponent component)
	{
		components.Add(component);
		component.SetWorld(this);
	}

	public T FindComponent<T>() where T : TileWorldComponent
	{
		for (int i = 0; i < components.Count; i++)
		{
			if (components[i] is T)
			{
				return (T)components[i];
			}
		}
		return null;
	}

	public void ForEachComponent<T>(Action<T> action) where T : TileWorldComponent
	{
		foreach (TileWorldComponent component in components.ToArray())
		{
			if (component is T)
			{
				action((T)component);
			}
		}
	}

	/// <summary>
	/// Runs as many whole steps as the time given covers; the rest is kept for the next call.
	/// </summary>
	public void Tick(float deltaTime)
	{
		if (Paused)
		{
			return;
		}
		unsteppedTime += deltaTime;
		while (unsteppedTime >= TickDeltaTime && !Paused)
		{
			unsteppedTime -= TickDeltaTime;
			Step();
		}
	}

	private void Step()
	{
		WithinEngine = true;
		AppTimeAtTick = Time.time;
		try
		{
			foreach (TileWorldComponent component in components.ToArray())
			{
				component.Tick(TickDeltaTime);
			}
		}
		finally
		{
			WithinEngine = false;
		}
		TickNumber++;
	}

	/// <summary>
	/// The attacking unit of that troop or combiner id; the newest if there are several.
	/// </summary>
	public TileEntity GetOffensiveUnitById(string id)
	{
		EntityOwner attacker = OffensiveOwner;
		List<TileEntity> entities = Entities.Entities;
		for (int i = entities.Count - 1; i >= 0; i--)
		{
			TileEntity entity = entities[i];
			if (entity.Owner == attacker && entity.IsUnit && !entity.IsRemoved && ConfigUtils.GetId(entity.Template) == id)
			{
				return entity;
			}
		}
		return null;
	}

	/// <summary>
	/// Techniques are only used while the battle runs.
	/// </summary>
	public bool MayDeployTechnique()
	{
		return BattleDirector != null && BattleDirector.Stage == BattleDirectorStage.Running && !Paused;
	}

	/// <summary>
	/// Each fallen defensive building takes its share of the stronghold's health, so the stronghold
	/// falls with the last of them.
	/// </summary>
	public void DoDamageToStrongholdForDestroyedBuilding()
	{
		EntityOwner defender = DefensiveOwner;
		TileEntity castle = defender == null ? null : defender.Castle;
		if (castle == null || castle.IsRemoved || strongholdBuildings <= 0)
		{
			return;
		}
		TileEntity attacker = OffensiveOwner != null ? OffensiveOwner.Entity : castle;
		AttackData attack = new AttackData(attacker, castle, castle.Status.MaxHealth / strongholdBuildings, "stronghold", 0f);
		attack.Position = castle.CenterPosition;
		attack.CombatTextAllowed = false;
		attack.ReceiveOnTarget();
	}

	/// <summary>
	/// After the player has watched their village being attacked, its buildings show what the
	/// attack left of them and repair from there: a building not among the survivors was destroyed
	/// and starts from nothing.
	/// </summary>
	public void NotifyBuildingsOfLastAttack(BattleReplayTO replay)
	{
		if (replay == null)
		{
			return;
		}
		foreach (EntityBuilding building in Entities.IterateBuildings())
		{
			TileEntity entity = building.Entity;
			if (entity.Owner != DefensiveOwner || entity.IsWall() || entity.TemplateAsBuilding.type == BuildingType.Obstacle)
			{
				continue;
			}
			string id = entity.Id.ToString();
			SurvivingBuildingTO survivor = Array.Find(replay.survivingBuildings, b => b.buildingId == id);
			float ratio = survivor == null ? 0f : survivor.healthPercentage;
			if (ratio < 1f)
			{
				entity.Status.SetHealth(entity.Status.MaxHealth * ratio);
				if (WorldView.Current != null && WorldView.Current.World == this)
				{
					RepairingOverlay.Create(entity);
				}
			}
		}
	}

	/// <summary>
	/// Whether the troops earned experience in this battle.
	/// </summary>
	public bool BattleGaveXP()
	{
		return BattleDirector != null && BattleDirector.HasDeployedTroops() && ResourceDistributionUtils.CalculateDestructionXP(this) > 0;
	}

	/// <summary>
	/// The lowest castle level at which one more building of this upgrade path may be built, or
	/// int.MaxValue when no level allows another.
	/// </summary>
	public int CanBuildAnotherAtCastleLevel(BuildingTemplate building)
	{
		BuildingUpgradePath path = building.buildingUpgradePath;
		if (path == null)
		{
			return 0;
		}
		int count = TileWorldUtils.CountBuildingsByUpgradePath(this, path.id);
		int[] maximum = path.maximumPerCastleLevel;
		for (int level = 0; level < maximum.Length; level++)
		{
			if (maximum[level] > count)
			{
				return level;
			}
		}
		return int.MaxValue;
	}
}
