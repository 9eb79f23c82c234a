using com.torvinex.wolf.config;

/// <summary>
/// The player's state at one campaign node: started, completed, and what has been raided there so
/// far.
/// </summary>
public class PlayerCampaignNode
{
	public readonly PlayerCampaignGroup Group;

	public readonly CampaignNode NodeTemplate;

	public readonly StoredResources Raided = new StoredResources();

	public bool Started;

	public bool Completed;

	public PlayerCampaignNode(PlayerCampaignGroup group, CampaignNode nodeTemplate)
	{
		Group = group;
		NodeTemplate = nodeTemplate;
	}
}
