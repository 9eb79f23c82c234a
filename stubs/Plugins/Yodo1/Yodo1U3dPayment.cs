// Stand-in for the Yodo1 SDK's payment calls: no store products, and no lost orders unless a test sets them.
using System.Collections.Generic;

public class Yodo1U3dPayment
{
	static List<Yodo1U3dProductData> lossOrders = new List<Yodo1U3dProductData>();

	static List<Yodo1U3dProductData> products = new List<Yodo1U3dProductData>();

	/// <summary>
	/// For tests: the orders that the next lost-order queries answer.
	/// </summary>
	public static void SetLossOrders(List<Yodo1U3dProductData> orders)
	{
		lossOrders = orders ?? new List<Yodo1U3dProductData>();
	}

	/// <summary>
	/// For tests: the store products that the next product data requests answer.
	/// </summary>
	public static void SetProducts(List<Yodo1U3dProductData> storeProducts)
	{
		products = storeProducts ?? new List<Yodo1U3dProductData>();
	}

	public static void QueryLossOrder()
	{
		if (Yodo1U3dSDK.lossOrderIdPurchasesDelegate != null)
		{
			Yodo1U3dSDK.lossOrderIdPurchasesDelegate(0, new List<Yodo1U3dProductData>(lossOrders));
		}
	}

	public static void requestProductsData()
	{
		if (Yodo1U3dSDK.productsDataDelegate != null)
		{
			Yodo1U3dSDK.productsDataDelegate(new List<Yodo1U3dProductData>(products));
		}
	}
}
