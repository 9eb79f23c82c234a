using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.torvinex.wolf.config;

/// <summary>
/// Player texts for resources: a resource's name and description, and an amount of it ("1,500 Gold").
/// </summary>
public static class WolfLang
{
	public static string GetName(this ResourceType type)
	{
		return Lang.Tran(type.GetNameId(), MainName(type));
	}

	/// <summary>
	/// The translation id of the resource's name: "resource-gold".
	/// </summary>
	public static string GetNameId(this ResourceType type)
	{
		return "resource-" + MainName(type).ToLower();
	}

	/// <summary>
	/// The first name the enum declares for the value; ToString may give any of its other spellings.
	/// </summary>
	private static string MainName(ResourceType type)
	{
		FieldInfo field = typeof(ResourceType).GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => (ResourceType)f.GetValue(null) == type);
		return field != null ? field.Name : type.ToString();
	}

	/// <summary>
	/// The translation id of the resource's description: "resource-gold-desc".
	/// </summary>
	public static string GetDescId(this ResourceType type)
	{
		return type.GetNameId() + "-desc";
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
