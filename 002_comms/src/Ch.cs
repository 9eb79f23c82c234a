/// <summary>
/// Log channels of the attribution, promo code and loading code.
/// </summary>
public static class Ch
{
	public const string Attribution = "attribution";
	public const string PromoCode = "promocode";
	public const string Load = "load";
}
