using com.torvinex.wolf.config;
using com.torvinex.wolf.langconfig;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.newsconfig;
using raksha;

/// <summary>
/// The config handles (set up by App) and shortcuts into the data they hold. The shortcuts are
/// null while their handle has no data.
/// </summary>
public static class Config
{
	/// <summary>
	/// Every config database registers here, so templates and replies read with it resolve their references.
	/// </summary>
	public static RakshaRoot Root = new RakshaRoot();

	public static GameConfigHandle GameHandle;

	public static LangConfigHandle LangHandle;

	public static NewsConfigHandle NewsHandle;

	public static LiveConfigHandle LiveHandle;

	public static GameConfig Shared
	{
		get { return GameHandle != null ? GameHandle.Data : null; }
	}

	/// <summary>
	/// The game config shipped with the app; its asset lists are the ones the app has.
	/// </summary>
	public static GameConfig SharedBaked
	{
		get { return GameHandle != null ? GameHandle.BakedConfig : null; }
	}

	public static Globals Globals
	{
		get { return Shared != null ? Shared.globals : null; }
	}

	public static UiConfig UIConfig
	{
		get { return Shared != null ? Shared.uiConfig : null; }
	}

	public static BattleConfig WorldConfig
	{
		get { return Shared != null ? Shared.battleConfig : null; }
	}

	public static FeatureConfig Features
	{
		get { return Shared != null ? Shared.feature : null; }
	}

	public static VFXNodeConfig VFXNodeConfig
	{
		get { return Shared != null ? Shared.vfxNodeConfig : null; }
	}

	public static LangConfig LangConfig
	{
		get { return LangHandle != null ? LangHandle.Data : null; }
	}

	public static NewsConfig NewsConfig
	{
		get { return NewsHandle != null ? NewsHandle.Data : null; }
	}

	public static LiveConfig LiveConfig
	{
		get { return LiveHandle != null ? LiveHandle.Data : null; }
	}

	/// <summary>
	/// The campaign level whose layout a new player's village starts from.
	/// </summary>
	public static string GetDefaultVillageId()
	{
		return "village-default";
	}
}
