/// <summary>
/// A combiner's arrival: it lands where it was put and stands for a moment before it fights.
/// </summary>
public class EntityEntranceCombiner : EntityEntrance
{
	private const float LANDING_SECONDS = 1f;

	private float landingLeft;

	public void StartEntrance()
	{
		StartEntrance(CenterPosition.x, CenterPosition.y);
		landingLeft = LANDING_SECONDS;
	}

	public override void Tick(float deltaTime)
	{
		if (!IsEnterring())
		{
			return;
		}
		landingLeft -= deltaTime;
		if (landingLeft <= 0f)
		{
			FinishEntrance();
		}
	}
}
