using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Spreads a village's raidable resources over its buildings, and works out what a battle took.
/// </summary>
public static class ResourceDistributionUtils
{
	/// <summary>
	/// The amount is split evenly (the remainder to the first) over the buildings that store or
	/// produce the resource. With spreadOverAll, a village without such buildings spreads it over
	/// all its buildings instead, so campaign loot always has somewhere to be.
	/// </summary>
	public static RaidableTO CreateDistributedRaidable(VillageLayout layout, ResourceType type, int amount, bool spreadOverAll)
	{
		RaidableTO raidable = new RaidableTO();
		if (layout == null || amount <= 0)
		{
			return raidable;
		}
		List<LayoutEntity> holders = new List<LayoutEntity>();
		List<LayoutEntity> others = new List<LayoutEntity>();
		Dictionary<LayoutEntity, bool> mines = new Dictionary<LayoutEntity, bool>();
		foreach (LayoutEntity entity in layout.entities)
		{
			if (entity == null || entity.type != LayoutEntityType.BUILDING)
			{
				continue;
			}
			BuildingTemplate building = Config.Shared.GetBuildingById(entity.entityId);
			if (building == null || EntityConfigUtils.IsWall(building) || building.type == BuildingType.Obstacle)
			{
				continue;
			}
			if (building.resourceStorageAmount > 0 && building.resourceStorageType == type)
			{
				holders.Add(entity);
				mines[entity] = false;
			}
			else if (building.productionResourcePerSec > 0 && building.productionResource == type)
			{
				holders.Add(entity);
				mines[entity] = true;
			}
			else
			{
				others.Add(entity);
			}
		}
		if (holders.Count == 0 && spreadOverAll)
		{
			holders = others;
		}
		if (holders.Count == 0)
		{
			return raidable;
		}
		int share = amount / holders.Count;
		int remainder = amount - share * holders.Count;
		for (int i = 0; i < holders.Count; i++)
		{
			bool mine;
			mines.TryGetValue(holders[i], out mine);
			RaidableBuildingTO building = new RaidableBuildingTO();
			building.buildingId = (int)holders[i].id;
			building.type = mine ? RaidableBuildingTO.RaidableBuildingType.MINE : RaidableBuildingTO.RaidableBuildingType.STORAGE;
			building.resource = new Resource[] { ConfigUtils.CreateResource(type, share + (i == 0 ? remainder : 0)) };
			ArrayUtils.AddToArray(ref raidable.buildings, building);
		}
		return raidable;
	}

	/// <summary>
	/// A copy of the raidable with what each building lost in the world written as stolen.
	/// </summary>
	public static RaidableTO CreateRaided(RaidableTO raidable, TileWorld world)
	{
		RaidableTO raided = new RaidableTO();
		if (raidable == null)
		{
			return raided;
		}
		foreach (RaidableBuildingTO building in raidable.buildings)
		{
			RaidableBuildingTO copy = new RaidableBuildingTO();
			copy.buildingId = building.buildingId;
			copy.type = building.type;
			copy.resource = building.resource;
			TileEntity entity = world.Entities.Entities.Find(e => e.Id == building.buildingId);
			EntityResourceStorage storage = entity == null ? null : entity.FindComponent<EntityResourceStorage>();
			foreach (Resource resource in building.resource)
			{
				// A destroyed building has left the world, and handed over all it held as it fell.
				int left = entity == null ? 0 : storage == null ? resource.amount : storage.Resources.Get(resource.type);
				int stolen = resource.amount - left;
				if (stolen > 0)
				{
					ArrayUtils.AddToArray(ref copy.stolen, ConfigUtils.CreateResource(resource.type, stolen));
				}
			}
			ArrayUtils.AddToArray(ref raided.buildings, copy);
		}
		return raided;
	}

	/// <summary>
	/// One point of experience for each percent of the village destroyed.
	/// </summary>
	public static int CalculateDestructionXP(TileWorld world)
	{
		BattleDirector director = world.BattleDirector;
		return director == null ? 0 : director.GetDestructionDonePercent();
	}
}
