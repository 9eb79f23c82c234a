/*
 * A sale variant of the multi-cost button that always uses NormalButton and can show a discounted
 * cost next to an original price.
 */
using UnityEngine;

public class MultiCostSaleButton : MultiCostButton
{
	[SerializeField]
	private ResourceAmountSymbol InternalOneCostSaleResource;
	[SerializeField]
	private UILabel OriginalPrice;

	protected override ButtonSymbol GetButtonToUse(ButtonUse buttonUse)
	{
		//In sale button normal button is always used.
		return NormalButton;
	}

	public void SetupCosts(com.torvinex.wolf.config.Resource[] costs, com.torvinex.wolf.config.Resource saleCost, ButtonUse buttonUse)
	{
		SetupCosts(costs, buttonUse);

		// With a sale cost, costs[0] goes on the sale symbol, and the sale cost's comma-formatted
		// amount fills OriginalPrice. The last three lines then show either the sale pair or the
		// plain one-cost symbol, replacing the visibility the base call set for that symbol.
		var validSale = (saleCost != null);

		if (validSale)
		{
			if (costs.Length > 0)
			{
				var costToShow = costs[0];

				if (InternalOneCostSaleResource != null)
				{
					InternalOneCostSaleResource.SetCost(costToShow);
				}
			}
			
			if (OriginalPrice != null)
			{
				OriginalPrice.text = StringUtils.AddCommasToNumber(saleCost.amount);
			}
		}

		GameObjectUtils.SetActiveIfExists(InternalOneCostResource, !validSale);
		GameObjectUtils.SetActiveIfExists(InternalOneCostSaleResource, validSale);
		GameObjectUtils.SetActiveIfExists(OriginalPrice, validSale);
	}
}
