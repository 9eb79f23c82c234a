using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// The player's progress in each campaign group they have played, by the group's id.
/// </summary>
public class UserCampaign : PlayerComponent
{
	private readonly Dictionary<string, PlayerCampaignGroup> groups = new Dictionary<string, PlayerCampaignGroup>();

	/// <summary>
	/// The player's progress in the group; with create, a group not played yet starts (else null).
	/// </summary>
	public PlayerCampaignGroup FindGroup(CampaignGroup template, bool create)
	{
		if (template == null)
		{
			return null;
		}
		PlayerCampaignGroup group;
		if (!groups.TryGetValue(template.id, out group) && create)
		{
			group = new PlayerCampaignGroup(template, this);
			groups[template.id] = group;
		}
		return group;
	}

	public override void Dispose()
	{
		groups.Clear();
	}
}
