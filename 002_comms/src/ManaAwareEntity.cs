using com.torvinex.wolf;
using com.torvinex.wolf.commands;


using System.Collections.Generic;


///<summary>
/// An entity that has mana
///</summary>
public interface ManaAwareEntity
{
	///<summary>
	/// Event fired when we gain some mana
	///</summary>
	event System.Action<int,TileEntity> ManaAdded;

	///<summary>
	/// The mana this entity currently has
	///</summary>
	int Mana { get; }

	///<summary>
	/// The maximum mana this entity can have</summary>
	int MaxMana { get; }

	///<summary>
	/// When another entity is offering mana, determines if this entity would like to absorb the mana
	///</summary>
	bool CanAbsorbMana(TileEntity giver, int mana);

	///<summary>
	/// Absorb mana from another entity
	///</summary>
	///<param name="giver">The entity that is giving off the mana</param>
	///<param name="totalManaAmount">The amount of mana this entity is asking to absorb</param>
	///<param name="shares">a sequential list of other entities splitting the amount of mana evenly with this entity</param>
	void AbsorbMana(TileEntity giver, int totalManaAmount, List<ManaAwareEntity> shares);
}
