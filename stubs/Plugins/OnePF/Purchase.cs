// Stand-in for OpenIAB's (OnePF) Purchase: the purchase record sent as the receipt.
namespace OnePF
{
	public class Purchase
	{
		public string ItemType { get; set; }
		public string OrderId { get; set; }
		public string Sku { get; set; }
	}
}
