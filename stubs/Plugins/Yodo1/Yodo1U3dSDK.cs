// Stand-in for the Yodo1 SDK's callback registry: holds the lost-order listener.
using System.Collections.Generic;

public class Yodo1U3dSDK
{
	public delegate void LossOrderIdPurchasesDelegate(int code, List<Yodo1U3dProductData> products);

	internal static LossOrderIdPurchasesDelegate lossOrderIdPurchasesDelegate;

	public static void setLossOrderIdPurchasesDelegate(LossOrderIdPurchasesDelegate action)
	{
		lossOrderIdPurchasesDelegate = action;
	}
}
