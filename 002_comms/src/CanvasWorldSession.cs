using System.Collections;

/// <summary>
/// Session of the home village; there is no battle to show or record. Arriving home from a
/// battle, the village hears of it (troops that were there may talk about it).
/// </summary>
public class CanvasWorldSession : WorldSessionTyped<CanvasWorldSetup>
{
	public CanvasWorldSession() {}

	/// <summary>
	/// The home HUD comes up over the village.
	/// </summary>
	public override IEnumerator OnAfterWorldViewLoaded(WorldView worldView)
	{
		worldView.HudUi = CanvasHud.Show();
		yield break;
	}

	public override IEnumerator OnWorldViewArrival(WorldView worldView, SceneFlightPlan flightPlan)
	{
		SceneFlightPlan.SceneData from = flightPlan == null ? null : flightPlan.From;
		if (from != null && from.World != null && from.World.Setup != null && !from.World.Setup.IsPeaceful
			&& World != null && World.Triggers != null && Session.HasProfile)
		{
			World.Triggers.TriggerBackFromBattleEvent(Session.Instance.Profile.Records.LastBattleWonInCurrentSession);
		}
		yield break;
	}
}
