// Stand-in for the Yodo1 SDK's payment calls: the store's products and prices come from Yodo1Products.json beside it
// (unless a test sets them), and there are no lost orders unless a test sets them.
using System;
using System.Collections.Generic;
using System.IO;

public class Yodo1U3dPayment
{
	static List<Yodo1U3dProductData> lossOrders = new List<Yodo1U3dProductData>();

	const string ProductsFile = "Yodo1Products.json";

	static List<Yodo1U3dProductData> products;

	/// <summary>
	/// For tests: the orders that the next lost-order queries answer.
	/// </summary>
	public static void SetLossOrders(List<Yodo1U3dProductData> orders)
	{
		lossOrders = orders ?? new List<Yodo1U3dProductData>();
	}

	/// <summary>
	/// For tests: the store products that the next product data requests answer; null goes back to
	/// the data file's.
	/// </summary>
	public static void SetProducts(List<Yodo1U3dProductData> storeProducts)
	{
		products = storeProducts;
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
			Yodo1U3dSDK.productsDataDelegate(new List<Yodo1U3dProductData>(products ?? StoreProducts()));
		}
	}

	static List<Yodo1U3dProductData> StoreProducts()
	{
		string file = Path.Combine(AppContext.BaseDirectory, ProductsFile);
		return File.Exists(file) ? JsonFx.Json.JsonReader.Deserialize<List<Yodo1U3dProductData>>(File.ReadAllText(file)) : new List<Yodo1U3dProductData>();
	}
}
