/*
 * Contest kinds; War is an alias of WAR, both 0.
 */
namespace com.torvinex.wolf.config
{
	public enum ContestType
	{
		WAR = 0,
		War = WAR,
		PERSTOUR = 1,
		KDLEAGUE = 2,
		ELITEMODE = 3
	}
}
