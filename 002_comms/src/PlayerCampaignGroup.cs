using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// The player's progress through one campaign group: its nodes in order.
/// </summary>
public class PlayerCampaignGroup
{
	public readonly CampaignGroup GroupTemplate;

	public readonly List<PlayerCampaignNode> Nodes = new List<PlayerCampaignNode>();

	private readonly UserCampaign campaign;

	public PlayerCampaignGroup(CampaignGroup groupTemplate, UserCampaign campaign)
	{
		GroupTemplate = groupTemplate;
		this.campaign = campaign;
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

	public int GetCompletedCount()
	{
		return Nodes.FindAll(n => n.Completed).Count;
	}

	/// <summary>
	/// The best count of this group and the player's groups of its equivalent campaigns.
	/// </summary>
	public int GetCompletedCountIncludingEquivalent()
	{
		int max = GetCompletedCount();
		foreach (CampaignGroup equivalent in GroupTemplate.equivalentCampaigns)
		{
			PlayerCampaignGroup group = campaign == null ? null : campaign.FindGroup(equivalent, false);
			if (group != null)
			{
				max = System.Math.Max(max, group.GetCompletedCount());
			}
		}
		return max;
	}
}
