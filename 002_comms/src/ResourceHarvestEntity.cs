using System;
using com.torvinex.wolf.config;

/// <summary>
/// A producing building: it makes its resource at its rate per second since the last harvest, up to
/// what it can hold.
/// </summary>
public class ResourceHarvestEntity : EntityComponent
{
	public DateTime lastHarvestTime;

	/// <summary>
	/// The resource and amount of each harvest.
	/// </summary>
	public event Action<ResourceType, int> Harvested;

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		lastHarvestTime = ServerTime.Instance.GetCurrentTime();
	}

	public ResourceType ResourceType
	{
		get { return TemplateAsBuilding.productionResource; }
	}

	/// <summary>
	/// Capped, the amount is at most what the building holds (when it holds any).
	/// </summary>
	public int GetResourceAmountForTime(DateTime time, bool capped)
	{
		double seconds = (time - lastHarvestTime).TotalSeconds;
		if (seconds <= 0)
		{
			return 0;
		}
		double produced = Math.Floor(seconds * TemplateAsBuilding.productionResourcePerSec);
		int cap = TemplateAsBuilding.resourceStorageAmount;
		if (capped && cap > 0 && produced > cap)
		{
			produced = cap;
		}
		return produced > int.MaxValue ? int.MaxValue : (int)produced;
	}

	/// <summary>
	/// Production starts again from the harvest time; what was over the cap is lost.
	/// </summary>
	public void Harvest(DateTime time, int amount)
	{
		lastHarvestTime = time;
		Owner.OnResourceGained(ResourceType, amount);
		if (Harvested != null)
		{
			Harvested(ResourceType, amount);
		}
	}

	public override void PopulateFromLayoutTO(LayoutEntity to)
	{
		if (to.building != null)
		{
			lastHarvestTime = DateUtils.UnixTimeStampToDateTime(to.building.lastHarvestTime);
		}
	}

	public override void PopulateToLayoutTO(LayoutEntity to)
	{
		if (to.building == null)
		{
			to.building = new BuildingState();
		}
		to.building.lastHarvestTime = DateUtils.DateTimeToUnixMs(lastHarvestTime);
	}
}
