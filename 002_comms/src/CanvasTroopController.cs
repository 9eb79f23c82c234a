using com.torvinex.wolf.config;

/// <summary>
/// Now and then sends one of the village's troops for a drive in its vehicle form.
/// </summary>
public class CanvasTroopController : TileWorldComponent
{
	private float nextJourneyLeft = 10f;

	public override void Tick(float deltaTime)
	{
		nextJourneyLeft -= deltaTime;
		if (nextJourneyLeft > 0f)
		{
			return;
		}
		nextJourneyLeft = World.Random.Range(10f, 30f);
		foreach (TileEntity entity in World.Entities.Entities)
		{
			EntityCanvasChangeForm changeForm = entity.FindComponent<EntityCanvasChangeForm>();
			if (changeForm != null && !entity.IsRemoved && EntityConfigUtils.GetCanvasVehicleBehaviour(entity.TemplateAsTroop) != null)
			{
				float x = World.Random.Range(0f, Setup.Width);
				float y = World.Random.Range(0f, Setup.Height);
				changeForm.QueueJourney(new QueuedJourney(x, y, true));
				return;
			}
		}
	}
}
