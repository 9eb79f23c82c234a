using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// IPlayerComponent interface
/// 
/// </summary>
public interface IPlayerComponent
{
	/// <summary>
	/// Set the PlayerProfile that owns this IPlayerComponent (Eg. PlayerBuildings, Player Resources)
	/// 
	/// </summary>
	/// <param name="profile">parent PlayerProfile</param>
	void SetParent(PlayerProfile profile);

	/// <summary>
	/// Flush the player component's data to the transfer-object
	/// </summary>
	/// <param name="to">The target transfer-object</param>
	void PopulateToTO(PlayerTO to);
	
	/// <summary>
	/// PopulateFromTO
	/// </summary>
	/// <param name="to">The TO with the data that needs to be set</param>
	void PopulateFromTO(PlayerTO to);

	// Use when your player component needs to refresh something after the whole PlayerTO has been parsed
	void FinishedPopulatingFromTo();
	
	void Dispose();
}
