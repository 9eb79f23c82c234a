/*
 * Stage types, sent as ints; NONE is the default.
 */
namespace com.torvinex.wolf.config
{
	public enum ContestStageType
	{
		NONE = 0,
		WAITING = 1,
		PRE = 2,
		INPROGRESS = 3,
		POST = 4,
		FINISHED = 5
	}
}
