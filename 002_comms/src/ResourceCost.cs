using System;
using com.torvinex.wolf.config;

/// <summary>
/// What buying resources with premium currency costs, when a requirement offers to make up a
/// shortfall: one premium per 100 gold or alloy (per 10 of any other resource, per battle stone
/// 10), at least one for any amount. Premium itself is not bought this way.
/// </summary>
public static class ResourceCost
{
	public const int CommonPerPremium = 100;
	public const int OtherPerPremium = 10;
	public const int PremiumPerStone = 10;

	public static int GetCostToBuyResource(ResourceType type, int amount)
	{
		if (amount <= 0)
		{
			return 0;
		}
		switch (type)
		{
			case ResourceType.DIAMONDS:
				return amount;
			case ResourceType.STONES:
				return amount * PremiumPerStone;
			case ResourceType.GOLD:
			case ResourceType.ALLOY:
				return Math.Max(1, (amount + CommonPerPremium - 1) / CommonPerPremium);
			default:
				return Math.Max(1, (amount + OtherPerPremium - 1) / OtherPerPremium);
		}
	}
}
