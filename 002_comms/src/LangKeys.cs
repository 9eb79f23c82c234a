/// <summary>
/// Language code strings. Some are bare codes ("ja", "zh") and some carry an underscore region
/// suffix, such as zh_CN and zh_TW.
/// </summary>
public static class LangKeys
{
	public const string Japan = "ja";
	public const string Korea = "ko";
	public const string ChinaHongKong = "zh_HK";
	public const string ChinaTaiwan = "zh_TW";
	public const string ChinaSimplified = "zh";
	public const string ChinaSimplifiedFull = "zh_CN";
	public const string Russia = "ru";
	public const string Turkey = "tr";
}
