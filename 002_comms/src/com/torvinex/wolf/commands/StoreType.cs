/*
 * One store kind; it is 0, so default(StoreType) yields it.
 */
namespace com.torvinex.wolf.commands
{
	public enum StoreType
	{
		GOOGLE_PLAY = 0
	}
}
