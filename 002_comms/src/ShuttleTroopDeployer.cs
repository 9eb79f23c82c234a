using com.torvinex.wolf.config;

/// <summary>
/// Sends a battle shuttle back up once it has landed and its troops are out.
/// </summary>
public class ShuttleTroopDeployer : EntityComponent
{
	private ShuttleTemplate shuttle;

	public void SetShuttle(ShuttleTemplate template)
	{
		shuttle = template;
	}

	public override void Tick(float deltaTime)
	{
		ShuttleNavigation navigation = Navigation as ShuttleNavigation;
		if (shuttle != null && navigation != null && navigation.state == ShuttleNavigation.State.Landed && !navigation.Travelling)
		{
			navigation.Leave();
		}
	}
}
