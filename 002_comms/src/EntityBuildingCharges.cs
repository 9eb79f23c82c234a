using System;
using com.torvinex.wolf.config;

/// <summary>
/// A building charged step by step: each charge of its template lasts its duration from the time the
/// charging started.
/// </summary>
public class EntityBuildingCharges : EntityComponent
{
	public event Action Changed;

	public int Charges { get; private set; }

	public DateTime ChargedTime { get; private set; }

	public EntityBuilding Building
	{
		get { return Entity.Building; }
	}

	/// <summary>
	/// The charge running now; null before the first and once all are done.
	/// </summary>
	public BuildingCharge GetCurrentCharge()
	{
		BuildingCharge[] charges = TemplateAsBuilding.charges;
		if (Charges <= 0 || Charges > charges.Length || GetChargeTimeRemaining() <= TimeSpan.Zero)
		{
			return null;
		}
		return charges[Charges - 1];
	}

	/// <summary>
	/// The next charge that may be bought; null when every charge is done.
	/// </summary>
	public BuildingCharge GetNextChargable()
	{
		BuildingCharge[] charges = TemplateAsBuilding.charges;
		return Charges < charges.Length ? charges[Charges] : null;
	}

	public TimeSpan GetChargeTimeRemaining()
	{
		BuildingCharge[] charges = TemplateAsBuilding.charges;
		if (Charges <= 0 || Charges > charges.Length)
		{
			return TimeSpan.Zero;
		}
		TimeSpan remaining = ChargedTime.AddSeconds(charges[Charges - 1].durationSeconds) - ServerTime.Instance.GetCurrentTime();
		return remaining < TimeSpan.Zero ? TimeSpan.Zero : remaining;
	}

	public void SetCharges(int charges, DateTime chargedTime, bool notify)
	{
		Charges = charges;
		ChargedTime = chargedTime;
		if (notify && Changed != null)
		{
			Changed();
		}
	}

	/// <summary>
	/// Where the world shows overlays, the building's view gets the overlay of its charges.
	/// </summary>
	public override void PopulateViewComponents(UnityEngine.GameObject go)
	{
		if (World.Setup.ShowUIOverlays)
		{
			ChargeBuildingOverlay.Create(Entity);
		}
	}

	public override void PopulateFromLayoutTO(LayoutEntity to)
	{
		if (to.building != null)
		{
			SetCharges(to.building.charges, DateUtils.UnixTimeStampToDateTime(to.building.chargedTime), false);
		}
	}

	public override void PopulateToLayoutTO(LayoutEntity to)
	{
		if (to.building == null)
		{
			to.building = new BuildingState();
		}
		to.building.charges = Charges;
		to.building.chargedTime = DateUtils.DateTimeToUnixMs(ChargedTime);
	}
}
