// Stand-in for the Yodo1 SDK's callback registry: holds the listeners for lost orders, product data and payment results.
using System.Collections.Generic;

public class Yodo1U3dSDK
{
	public delegate void LossOrderIdPurchasesDelegate(int code, List<Yodo1U3dProductData> products);

	public delegate void ProductsDataDelegate(List<Yodo1U3dProductData> products);

	/// <summary>
	/// paid is false when the payment was not made; errorCode and errorMessage then say why.
	/// </summary>
	public delegate void PurchaseDelegate(bool paid, int errorCode, string errorMessage, Yodo1U3dProductData product);

	internal static LossOrderIdPurchasesDelegate lossOrderIdPurchasesDelegate;

	internal static ProductsDataDelegate productsDataDelegate;

	internal static PurchaseDelegate purchaseDelegate;

	public static void setLossOrderIdPurchasesDelegate(LossOrderIdPurchasesDelegate action)
	{
		lossOrderIdPurchasesDelegate = action;
	}

	public static void setProductsDataDelegate(ProductsDataDelegate action)
	{
		productsDataDelegate = action;
	}

	public static void setPurchaseDelegate(PurchaseDelegate action)
	{
		purchaseDelegate = action;
	}
}
