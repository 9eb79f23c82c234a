using System;
using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// A building's work: being built, upgraded to another template, or removed. Work runs on server
/// time from WorkStartTime to WorkFinishTime and is finished by FinishWork; an upgrade replaces the
/// entity with one of the target template, keeping its id and place.
/// </summary>
public class EntityBuilding : EntityComponent
{
	public event Action<BuildingTemplate> WorkFinished;

	public DateTime WorkStartTime { get; private set; }

	public DateTime WorkFinishTime { get; private set; }

	/// <summary>
	/// The template the work ends in; the building's own while it is being built.
	/// </summary>
	public BuildingTemplate UpgradeTarget { get; private set; }

	public bool BeingRemoved { get; private set; }

	/// <summary>
	/// Set once an upgrade has finished, to the entity that took this one's place.
	/// </summary>
	public TileEntity ReplacedBy { get; private set; }

	/// <summary>
	/// The building this one stands on, for parts of a larger building.
	/// </summary>
	public TileEntity PlacementParent { get; set; }

	public bool WorkInProgress
	{
		get { return UpgradeTarget != null || BeingRemoved; }
	}

	public bool BeingBuilt
	{
		get { return UpgradeTarget != null && UpgradeTarget == TemplateAsBuilding; }
	}

	public bool BeingUpgraded
	{
		get { return UpgradeTarget != null && UpgradeTarget != TemplateAsBuilding; }
	}

	/// <summary>
	/// A building still being built counts as the level below.
	/// </summary>
	public int EffectiveLevel
	{
		get { return BeingBuilt ? TemplateAsBuilding.level - 1 : TemplateAsBuilding.level; }
	}

	public new BuildingTemplate Template
	{
		get { return TemplateAsBuilding; }
	}

	/// <summary>
	/// Seconds a damaged building of the home village takes to repair from nothing.
	/// </summary>
	private const float REPAIR_SECONDS = 60f;

	/// <summary>
	/// The finish of the work that is done is on its way.
	/// </summary>
	private bool autoFinishing;

	/// <summary>
	/// At home, damage from an attack is repaired over time.
	/// </summary>
	public override void Tick(float deltaTime)
	{
		if (World.Setup.IsPeaceful && Status.Health < Status.MaxHealth)
		{
			Status.SetHealth(Status.Health + Status.MaxHealth * deltaTime / REPAIR_SECONDS);
		}
	}

	public bool CanFinishWork()
	{
		return WorkInProgress && ServerTime.Instance.GetCurrentTime() >= WorkFinishTime;
	}

	public TimeSpan GetTimeRemainingToFinish()
	{
		if (!WorkInProgress)
		{
			return TimeSpan.Zero;
		}
		TimeSpan remaining = WorkFinishTime - ServerTime.Instance.GetCurrentTime();
		return remaining < TimeSpan.Zero ? TimeSpan.Zero : remaining;
	}

	/// <summary>
	/// One premium unit for each minute of work left, started minutes counting whole.
	/// </summary>
	public int GetSkipWorkCost()
	{
		return (int)Math.Ceiling(GetTimeRemainingToFinish().TotalMinutes);
	}

	public BuildingTemplate FindNextLevel()
	{
		return EntityConfigUtils.FindNextLevel<BuildingTemplate>(TemplateAsBuilding);
	}

	public bool IsRemovableObstacle()
	{
		return TemplateAsBuilding.type == BuildingType.Obstacle && !WorkInProgress;
	}

	public void StartUpgrade(BuildingTemplate target)
	{
		StartWork(target, false, target.upgradeSecs);
		Owner.OnOwnedBuildingStartUpgrade(this);
	}

	/// <summary>
	/// A building just placed is built for its own template's time.
	/// </summary>
	public void StartBuild()
	{
		StartWork(TemplateAsBuilding, false, TemplateAsBuilding.upgradeSecs);
		Owner.OnOwnedBuildingStartUpgrade(this);
	}

	public void StartRemove()
	{
		StartWork(null, true, TemplateAsBuilding.upgradeSecs);
		Owner.OnOwnedBuildingStartRemove(this);
	}

	/// <summary>
	/// For a building given as a reward: placed, and built already.
	/// </summary>
	public void SetBuildingReadyForCompletion(BuildingTemplate template)
	{
		StartWork(template, false, 0);
	}

	private void StartWork(BuildingTemplate target, bool removing, int seconds)
	{
		autoFinishing = false;
		UpgradeTarget = target;
		BeingRemoved = removing;
		WorkStartTime = ServerTime.Instance.GetCurrentTime();
		WorkFinishTime = WorkStartTime.AddSeconds(seconds);
		Owner.InvalidateBuilderCounts();
	}

	/// <summary>
	/// Finishes the work that is done; work that costs nothing more to skip finishes by itself.
	/// </summary>
	public void TryAutoFinishWork()
	{
		if (!autoFinishing && CanFinishWork() && UserProfile.Current == Owner.PlayerInfo.Profile)
		{
			autoFinishing = new comms.FinishBuildingWorkCommand(this).Enqueue();
		}
	}

	public void FinishWork()
	{
		if (!WorkInProgress)
		{
			return;
		}
		BuildingTemplate target = UpgradeTarget;
		bool removing = BeingRemoved;
		UpgradeTarget = null;
		BeingRemoved = false;
		Owner.InvalidateBuilderCounts();
		if (removing)
		{
			Entity.RemoveImmediately();
			Owner.OnOwnedBuildingFinishedRemove(this);
		}
		else if (target == TemplateAsBuilding)
		{
			Owner.OnOwnedBuildingFinishedBuild(this);
		}
		else
		{
			Vector3 topLeft = Position.TopLeft;
			Entity.RemoveImmediately();
			ReplacedBy = World.Factory.Create(target, Owner, Entity.Id);
			ReplacedBy.Position.SetCenterPosition(topLeft.x + target.width * 0.5f, topLeft.y + target.height * 0.5f);
			ReplacedBy.VariantName = Entity.VariantName;
			World.Entities.Add(ReplacedBy);
			TroopAssignableBuilding outpost = Entity.FindComponent<TroopAssignableBuilding>();
			if (outpost != null)
			{
				ReplacedBy.FindComponent<TroopAssignableBuilding>().SetAssignedTroop(outpost.GetAssignedTroop());
			}
			Owner.OnOwnedBuildingFinishedUpgrade(this);
		}
		if (WorkFinished != null)
		{
			WorkFinished(target);
		}
	}

	public override void PopulateFromLayoutTO(LayoutEntity to)
	{
		BuildingState state = to.building;
		if (state == null)
		{
			return;
		}
		BeingRemoved = state.removing;
		if (!string.IsNullOrEmpty(state.upgradeTarget_id))
		{
			UpgradeTarget = Config.Shared.GetBuildingById(state.upgradeTarget_id);
		}
		if (WorkInProgress)
		{
			WorkStartTime = DateUtils.UnixTimeStampToDateTime(state.workStartTime);
			WorkFinishTime = DateUtils.UnixTimeStampToDateTime(state.workFinishTime);
		}
		if (!string.IsNullOrEmpty(state.variant))
		{
			Entity.VariantName = state.variant;
		}
	}

	public override void PopulateToLayoutTO(LayoutEntity to)
	{
		if (to.building == null)
		{
			to.building = new BuildingState();
		}
		BuildingState state = to.building;
		state.removing = BeingRemoved;
		state.upgradeTarget_id = UpgradeTarget == null ? string.Empty : UpgradeTarget.id;
		state.workStartTime = WorkInProgress ? DateUtils.DateTimeToUnixMs(WorkStartTime) : 0;
		state.workFinishTime = WorkInProgress ? DateUtils.DateTimeToUnixMs(WorkFinishTime) : 0;
		state.variant = Entity.VariantName ?? string.Empty;
	}

	public override string ToString()
	{
		return Entity == null ? base.ToString() : Entity.ToString();
	}

	public override void PopulateViewComponents(UnityEngine.GameObject go)
	{
		if (go.GetComponent<BuildingViewComponent>() == null)
		{
			go.AddComponent<BuildingViewComponent>();
		}
	}
}
