/// <summary>
/// Names the channel strings passed to the logger's channel methods, so callers can refer to a
/// channel by a constant instead of retyping its text. Each constant is a compile-time string,
/// mostly lower case, with a few such as UI, Swrve and Error in their own casing. Several files
/// here pass the literal text instead, such as "analytics" and "load", and that text equals the
/// values of Analytics and Loading.
/// </summary>
public class LogChannels
{
	public const string Config = "config";

	public const string UI = "UI";

	public const string Comms = "comms";

	public const string CommsQueue = "commQ";

	public const string TileWorld = "tileworld";

	public const string Resource = "resource";

	public const string Persistence = "persist";

	public const string Audio = "audio";

	public const string Analytics = "analytics";

	public const string Alliance = "alliance";

	public const string Notification = "notification";

	public const string Reward = "reward";

	public const string Asset = "asset";

	public const string Contests = "contests";

	public const string Actions = "actions";

	public const string Newsfeed = "newsfeed";

	public const string Plugins = "plugins";

	public const string Tooltips = "tooltips";

	public const string Prompts = "prompts";

	public const string Particles = "particles";

	public const string Social = "social";

	public const string IAP = "iap";

	public const string IAPTimeline = "timeline";

	public const string LocalisationAudit = "loc_audit";

	public const string Localisation = "loc";

	public const string BattleValidator = "batval";

	public const string Troops = "troops";

	public const string Network = "net";

	public const string Animation = "anim";

	public const string Loading = "load";

	public const string Attribution = "attribution";

	public const string PromoCode = "promoCode";

	public const string Pooling = "pools";

	public const string LiveEvents = "liveevent";

	public const string Combiners = "combiners";

	public const string Swrve = "Swrve";

	public const string Error = "Error";
}
