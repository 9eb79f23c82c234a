using com.torvinex.wolf.config;

/// <summary>
/// represents a market. Knows what the current context to evaluate on is.
/// </summary>
public class ChestRequirementContext : RequirementContext
{
    public ShopChestItem ChestItem;
    /// <summary>
    /// Only the chest item is carried; the three base arguments are null.
    /// </summary>
    public ChestRequirementContext(ShopChestItem chestItem) : base(null, null, null)
    {
        ChestItem = chestItem;
    }
}
