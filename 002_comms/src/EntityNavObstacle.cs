/// <summary>
/// A building that blocks paths. When it falls (or stops blocking for a while), units within the
/// range are told, so they can look for a shorter way.
/// </summary>
public class EntityNavObstacle : EntityComponent
{
	private readonly int range;

	public EntityNavObstacle(int range)
	{
		this.range = range;
	}

	public void OnDisrupted()
	{
		TellUnitsNearby();
	}

	public override void OnRemoved()
	{
		base.OnRemoved();
		TellUnitsNearby();
	}

	private void TellUnitsNearby()
	{
		Tiles.ForEachEntityInRange(CenterPosition, float.MinValue, range, (other, distance) =>
		{
			if (other != Entity && other.IsUnit && other.Navigation != null)
			{
				other.Navigation.NearbyObstacleDestroyed(Entity, distance);
			}
			return true;
		});
	}
}
