/*
 * Kinds of layout entity; BUILDING is zero and so the default.
 */
namespace com.torvinex.wolf.config
{
	public enum LayoutEntityType
	{
		BUILDING = 0,
		TROOP = 1
	}
}
