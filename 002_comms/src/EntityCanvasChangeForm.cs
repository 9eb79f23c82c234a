using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Lets a troop take its vehicle form for journeys: each queued journey is driven by a
/// CanvasChangedFormNav, and the troop walks on its own navigation again when the journeys are done.
/// </summary>
public class EntityCanvasChangeForm : EntityComponent
{
	private readonly Queue<QueuedJourney> journeys = new Queue<QueuedJourney>();
	private CanvasChangedFormNav journeyNav;
	private EntityNavigation ownNavigation;

	public void QueueJourney(QueuedJourney journey)
	{
		if (journeyNav != null && journeys.Count == 0)
		{
			journeyNav.RerouteJourney(journey);
			return;
		}
		journeys.Enqueue(journey);
	}

	public override void Tick(float deltaTime)
	{
		if (journeyNav != null)
		{
			if (!journeyNav.IsComplete())
			{
				return;
			}
			journeyNav.EndJourney();
			journeyNav = null;
			if (Entity.FormChange != null)
			{
				Entity.FormChange.ChangeForm(null, false, false, false);
			}
			if (journeys.Count == 0 && ownNavigation != null)
			{
				Entity.AddComponent(ownNavigation, Abilities);
				ownNavigation = null;
			}
		}
		if (journeys.Count > 0 && !Busy)
		{
			CanvasVehicleFormTemplate form = EntityConfigUtils.GetCanvasVehicleBehaviour(TemplateAsTroop);
			QueuedJourney journey = journeys.Dequeue();
			if (form == null)
			{
				return;
			}
			if (ownNavigation == null)
			{
				ownNavigation = Navigation;
			}
			journeyNav = new CanvasChangedFormNav();
			Entity.AddComponent(journeyNav, Abilities);
			if (Entity.FormChange != null)
			{
				Entity.FormChange.ChangeForm(null, true, false, false);
			}
			journeyNav.StartJourney(journey, form);
		}
	}
}
