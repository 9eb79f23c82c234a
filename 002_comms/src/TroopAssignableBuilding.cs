using com.torvinex.wolf.config;

/// <summary>
/// An outpost: a building a troop can be assigned to, which it then sends into the village's
/// defence.
/// </summary>
public class TroopAssignableBuilding : EntityComponent
{
	private TroopTemplate assignedTroop;

	public EntityBuilding Building
	{
		get { return Entity.Building; }
	}

	public TroopTemplate GetAssignedTroop()
	{
		return assignedTroop;
	}

	public void SetAssignedTroop(TroopTemplate troop)
	{
		assignedTroop = troop;
		Owner.OnOwnedOutpostUpdated(this);
	}

	public override void PopulateFromLayoutTO(LayoutEntity to)
	{
		if (to.building != null && !string.IsNullOrEmpty(to.building.assignedTroop_id))
		{
			assignedTroop = Config.Shared.GetTroopById(to.building.assignedTroop_id);
		}
	}

	public override void PopulateToLayoutTO(LayoutEntity to)
	{
		if (to.building == null)
		{
			to.building = new BuildingState();
		}
		to.building.assignedTroop_id = assignedTroop == null ? string.Empty : assignedTroop.id;
	}
}
