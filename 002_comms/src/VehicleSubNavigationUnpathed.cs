using com.torvinex.wolf.config;

/// <summary>
/// Drives straight at the target, at a speed of its own (tenths of a tile a second).
/// </summary>
public class VehicleSubNavigationUnpathed : VehicleSubNavigation
{
	public void SetTemplate(CanvasVehicleFormTemplate template, float speed)
	{
		this.speed = speed * 0.1f;
	}
}
