/// <summary>
/// Marks the village's space bridge, where stored chests are opened; its view shows whether chests
/// wait there.
/// </summary>
public class SpaceBridgeEntity : EntityComponent
{
	public override void PopulateViewComponents(UnityEngine.GameObject go)
	{
		if (go.GetComponent<SpaceBridgeViewComponent>() == null)
		{
			go.AddComponent<SpaceBridgeViewComponent>();
		}
	}
}
