using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Player texts for resources: a resource's name, and an amount of it ("1,500 Gold").
/// </summary>
public static class WolfLang
{
	public static string GetName(ResourceType type)
	{
		return Lang.Tran("resource-" + type.ToString().ToLower(), type.ToString());
	}

	public static string String(ResourceType type, int amount)
	{
		return Lang.Tran("resource-amount", new Dictionary<string, string>
		{
			{ "amount", StringUtils.AddCommasToNumber(amount) },
			{ "resource", GetName(type) }
		}, "[amount] [resource]");
	}
}
