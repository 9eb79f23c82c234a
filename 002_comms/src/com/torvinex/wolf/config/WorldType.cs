/*
 * Home equals VILLAGE_CANVAS, which is zero, so both name the default world.
 */
namespace com.torvinex.wolf.config
{
	public enum WorldType
	{
		VILLAGE_CANVAS = 0,
		Home = VILLAGE_CANVAS,
		Campaign = 1,
		BATTLE_ZONE = 2,
		REPLAY = 3,
		VISIT = 4,
		GAME = 5,
		LEVEL = 6
	}
}
