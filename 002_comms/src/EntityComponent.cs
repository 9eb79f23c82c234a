using System.Collections;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// A part of a TileEntity: it ticks with the entity, and reaches the entity's other parts and the
/// world through the shortcuts below.
/// </summary>
public abstract class EntityComponent
{
	private Loggable logger;

	public TileEntity Entity { get; private set; }

	public virtual void SetParent(TileEntity parent)
	{
		Entity = parent;
	}

	public TileWorld World
	{
		get { return Entity.World; }
	}

	public TileMap Tiles
	{
		get { return Entity.World.Tiles; }
	}

	public EntityTemplate Template
	{
		get { return Entity.Template; }
	}

	public TroopTemplate TemplateAsTroop
	{
		get { return Entity.TemplateAsTroop; }
	}

	public BuildingTemplate TemplateAsBuilding
	{
		get { return Entity.TemplateAsBuilding; }
	}

	public EntityOwner Owner
	{
		get { return Entity.Owner; }
	}

	public EntityOwner AssumedOwner
	{
		get { return Entity.AssumedOwner; }
	}

	public EntityPosition Position
	{
		get { return Entity.Position; }
	}

	public EntityStatus Status
	{
		get { return Entity.Status; }
	}

	public EntityEffects Effects
	{
		get { return Entity.Effects; }
	}

	public EntityAbilities Abilities
	{
		get { return Entity.Abilities; }
	}

	public EntityNavigation Navigation
	{
		get { return Entity.Navigation; }
	}

	public AbilityCaster Caster
	{
		get { return Entity.Caster; }
	}

	public EffectsFactory EffectsCaster
	{
		get { return Entity.EffectsCaster; }
	}

	public Vector3 CenterPosition
	{
		get { return Entity.CenterPosition; }
	}

	public virtual TileEntity TargetEntity
	{
		get { return Entity.TargetEntity; }
	}

	/// <summary>
	/// True while anything holds the entity busy: a cast, a stun, a jump...
	/// </summary>
	public bool Busy
	{
		get { return Status.Busy; }
	}

	/// <summary>
	/// Writes through the game Logger, with the entity in front of the message.
	/// </summary>
	public Loggable Logger
	{
		get
		{
			if (logger == null)
			{
				logger = new EntityLoggable(this);
			}
			return logger;
		}
	}

	public virtual void Tick(float deltaTime)
	{
	}

	public virtual void OnRemoved()
	{
	}

	public virtual void PopulateViewComponents(GameObject go)
	{
	}

	public virtual void PopulateFromLayoutTO(LayoutEntity to)
	{
	}

	public virtual void PopulateToLayoutTO(LayoutEntity to)
	{
	}

	public TileTask StartTask(IEnumerator enumerator)
	{
		return Entity.StartTask(enumerator, this);
	}

	/// <summary>
	/// Walks the tiles on the straight line to the target; a wall standing on the way (other than
	/// the target itself) blocks the sight. The offset is where to aim relative to the target.
	/// </summary>
	public bool HasLineOfSight(TileEntity target, out Vector3 offset)
	{
		offset = Vector3.zero;
		if (target == null)
		{
			return false;
		}
		Vector3 from = CenterPosition;
		Vector3 to = target.CenterPosition;
		Vector3 delta = to - from;
		int steps = Mathf.CeilToInt(Mathf.Max(Mathf.Abs(delta.x), Mathf.Abs(delta.y)) * 2f);
		for (int i = 1; i < steps; i++)
		{
			Vector3 p = from + delta * ((float)i / steps);
			TileContainer tile = Tiles.GetBounded((int)p.x, (int)p.y);
			if (tile != null)
			{
				TileEntity wall = tile.GetWallSegment();
				if (wall != null && wall != target && !wall.IsRemoved)
				{
					return false;
				}
			}
		}
		return true;
	}

	private class EntityLoggable : Loggable
	{
		private readonly EntityComponent component;

		public EntityLoggable(EntityComponent component)
		{
			this.component = component;
		}

		private object[] Prefixed(object[] objects)
		{
			object[] result = new object[objects.Length + 1];
			result[0] = component.Entity;
			objects.CopyTo(result, 1);
			return result;
		}

		public void Init()
		{
		}

		public void Log(params object[] objects)
		{
			global::Logger.LogCh(LogChannels.TileWorld, Prefixed(objects));
		}

		public void Debug(params object[] objects)
		{
			global::Logger.DebugCh(LogChannels.TileWorld, Prefixed(objects));
		}

		public void Warn(params object[] objects)
		{
			global::Logger.WarnCh(LogChannels.TileWorld, Prefixed(objects));
		}

		public void Info(params object[] objects)
		{
			global::Logger.InfoCh(LogChannels.TileWorld, Prefixed(objects));
		}

		public void Error(int errorCode, params object[] objects)
		{
			global::Logger.ErrorCh(LogChannels.TileWorld, errorCode, Prefixed(objects));
		}

		public void LogCh(string channel, params object[] objects)
		{
			global::Logger.LogCh(channel, Prefixed(objects));
		}

		public void DebugCh(string channel, params object[] objects)
		{
			global::Logger.DebugCh(channel, Prefixed(objects));
		}

		public void InfoCh(string channel, params object[] objects)
		{
			global::Logger.InfoCh(channel, Prefixed(objects));
		}

		public void WarnCh(string channel, params object[] objects)
		{
			global::Logger.WarnCh(channel, Prefixed(objects));
		}

		public void ErrorCh(string channel, int errorCode, params object[] objects)
		{
			global::Logger.ErrorCh(channel, errorCode, Prefixed(objects));
		}
	}
}
