using com.torvinex.wolf.commands;


///<summary>
/// A world component that gives and consumes mana
///</summary>
public interface ManaAwareWorldComponent
{
	///<summary>
	/// Give off mana. This entity is giving off mana to other mana absorbent entities
	///</summary>
	void GiveOffMana(TileEntity giver,int mana);

	///<summary>
	/// Allow the world component to track mana awareness
	///</summary>
	void RegisterManaAware(ManaAwareEntity component);

	///<summary>
	/// Stop the world component from tracking mana awareness
	///</summary>
	void UnregisterManaAware(ManaAwareEntity component);
}
