using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The shape of a projectile's flight in the view: where along its way (in model coordinates,
/// z up) the projectile is for the share of its flight time already gone, and which way it faces.
/// The simulation only counts the time to the target; the path is a view matter.
/// </summary>
public abstract class ProjectilePath
{
	protected ProjectileViewComponent view;
	protected Vector3 start;
	protected Vector3 target;
	protected FlightPath flightPath;

	private Vector3 lastPosition;
	private bool hasLastPosition;

	public virtual void Init(ProjectileViewComponent view, Vector3 start, Vector3 target, FlightPath flightPath)
	{
		this.view = view;
		this.start = start;
		this.target = target;
		this.flightPath = flightPath;
		hasLastPosition = false;
	}

	/// <summary>
	/// The target moved (a tracking shot): the rest of the flight bends towards it.
	/// </summary>
	public virtual void UpdateTargetPosition(Vector3 target)
	{
		this.target = target;
	}

	public void Tick(float initialTime, float timeLeft, TileEntity entity)
	{
		float progress = initialTime > 0f ? Mathf.Clamp01(1f - timeLeft / initialTime) : 1f;
		Vector3 position = GetPosition(progress);
		if (view == null)
		{
			return;
		}
		Transform viewTransform = view.transform;
		viewTransform.position = TileViewUtils.ModelToView(position);
		if (hasLastPosition && position != lastPosition)
		{
			Vector3 direction = TileViewUtils.ModelToView(position) - TileViewUtils.ModelToView(lastPosition);
			viewTransform.rotation = Quaternion.LookRotation(direction, Vector3.up);
		}
		lastPosition = position;
		hasLastPosition = true;
	}

	/// <summary>
	/// The point of the flight at a share (0 to 1) of it.
	/// </summary>
	protected abstract Vector3 GetPosition(float progress);
}
