/*
 * Lists quest states; LOCKED is 0 and so the default.
 */
namespace com.torvinex.wolf.config
{
	public enum QuestStates
	{
		LOCKED = 0,
		ACTIVE = 1,
		COMPLETED = 2,
		GRANTED = 3
	}
}
