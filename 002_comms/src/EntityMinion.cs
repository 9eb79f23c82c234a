using UnityEngine;

/// <summary>
/// A unit thrown out by another: it flies from its origin to where it was put, and joins the
/// fight once it has landed and its activation time is over.
/// </summary>
public class EntityMinion : EntityComponent
{
	public Vector3 Origin;

	public float TravelSpeed;

	public float ActivationTime;

	private Vector3 destination;
	private bool active;

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
		destination = CenterPosition;
		Position.SetCenterPosition(Origin);
		Status.AddBusyLocker(this);
		Status.ReleaseTargetable();
	}

	public override void Tick(float deltaTime)
	{
		if (active)
		{
			return;
		}
		ActivationTime -= deltaTime;
		Vector3 toDestination = destination - CenterPosition;
		float step = TravelSpeed * deltaTime;
		if (toDestination.magnitude <= step)
		{
			Position.SetCenterPosition(destination);
		}
		else
		{
			Position.Translate(toDestination.normalized * ApeMath.Round(step, 3));
		}
		if (ActivationTime <= 0f && CenterPosition == destination)
		{
			active = true;
			Status.RemoveBusyLocker(this);
			Status.RetainTargetable();
		}
	}
}
