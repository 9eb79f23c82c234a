using com.torvinex.wolf.config;

/// <summary>
/// Player texts for campaigns.
/// </summary>
public static class CampaignUtils
{
	/// <summary>
	/// The campaign's translated name; empty without a campaign.
	/// </summary>
	public static string GetTitle(CampaignGroup campaign)
	{
		return campaign == null ? string.Empty : Lang.Tran(campaign.name, campaign.name);
	}
}
