using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// The player's progress through one campaign group: its nodes in order.
/// </summary>
public class PlayerCampaignGroup
{
	public readonly CampaignGroup GroupTemplate;

	public readonly List<PlayerCampaignNode> Nodes = new List<PlayerCampaignNode>();

	public PlayerCampaignGroup(CampaignGroup groupTemplate)
	{
		GroupTemplate = groupTemplate;
		foreach (CampaignNode node in groupTemplate.nodes)
		{
			if (node != null)
			{
				Nodes.Add(new PlayerCampaignNode(this, node));
			}
		}
	}

	/// <summary>
	/// The first node not completed yet; the last node once all are.
	/// </summary>
	public PlayerCampaignNode GetCurrentNode()
	{
		PlayerCampaignNode node = Nodes.Find(n => !n.Completed);
		return node ?? (Nodes.Count > 0 ? Nodes[Nodes.Count - 1] : null);
	}
}
