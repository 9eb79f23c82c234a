using System.Linq;
using com.torvinex.wolf.config;

/// <summary>
/// Reading config values: tri-state switches, optional strings, resources and templates.
/// </summary>
public static class ConfigUtils
{
	/// <summary>
	/// TRUE and FALSE as they say; DONT_CARE gives whenDontCare.
	/// </summary>
	public static bool Resolve(BooleanOrDontCare value, bool whenDontCare = false)
	{
		switch (value)
		{
		case BooleanOrDontCare.TRUE:
			return true;
		case BooleanOrDontCare.FALSE:
			return false;
		default:
			return whenDontCare;
		}
	}

	/// <summary>
	/// An unset (empty) string gives whenUnset.
	/// </summary>
	public static string Resolve(string value, string whenUnset = null)
	{
		return string.IsNullOrEmpty(value) ? whenUnset : value;
	}

	/// <summary>
	/// Whether a value meets a condition that may not care.
	/// </summary>
	public static bool MatchesBooleanOrDontCare(bool value, BooleanOrDontCare condition)
	{
		return condition == BooleanOrDontCare.DONT_CARE || value == (condition == BooleanOrDontCare.TRUE);
	}

	public static Resource CreateResource(ResourceType type, int amount)
	{
		return new Resource { type = type, amount = amount };
	}

	/// <summary>
	/// A cost that asks for something: a resource of a positive amount.
	/// </summary>
	public static bool HasCost(Resource cost)
	{
		return cost != null && cost.amount > 0;
	}

	public static ResourceTemplate GetResourceTemplateByType(ResourceType type)
	{
		return Config.Shared == null ? null : Config.Shared.resourceTemplates.FirstOrDefault(r => r != null && r.type == type);
	}

	public static bool IsShard(ResourceType type)
	{
		ResourceTemplate template = GetResourceTemplateByType(type);
		return template != null && template.isShard;
	}

	public static string GetId(EntityTemplate template)
	{
		return template == null ? null : template.id;
	}
}
