// Stand-in for the Yodo1 SDK's product data: one store product or order.
public class Yodo1U3dProductData
{
	public string ProductId { get; set; }
	public string PriceDisplay { get; set; }
	public string Price { get; set; }
	public string Currency { get; set; }
	public string OrderId { get; set; }
}
