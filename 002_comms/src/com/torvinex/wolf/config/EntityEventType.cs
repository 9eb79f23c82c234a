/*
 * Kinds of entity events; selected is 0 and so is the default value.
 */
namespace com.torvinex.wolf.config
{
	public enum EntityEventType
	{
		selected = 0,
		defensiveSpawned = 1,
		entityDestroyed = 2
	}
}
