using com.torvinex.wolf.config;

/// <summary>
/// What the distribution channel allows: each switch is a Yodo1 config named after the feature,
/// on when that config is enabled.
/// </summary>
public static class ChannelManager
{
	public static bool ShowSocial
	{
		get { return IsEnabled("social"); }
	}

	public static bool ShowLogout
	{
		get { return IsEnabled("logout"); }
	}

	private static bool IsEnabled(string id)
	{
		Yodo1Config config = Config.Shared.GetYodo1ConfigById(id);
		return config != null && config.AllEnable;
	}
}
