/*
 * Fills a pooled table with maxStars star cells. Each cell's prefab is chosen by comparing its
 * index with the previous and new star counts, so kept, gained, lost and empty stars each get
 * their own prefab.
 */
using UnityEngine;

public class AllianceLeagueStars : MonoBehaviour {

	[SerializeField] private GameObject emptyStarPrefab;
	[SerializeField] private GameObject filledStarPrefab;
	[SerializeField] private GameObject activatingStarPrefab;
	[SerializeField] private GameObject deactivatingStarPrefab;
	[SerializeField] private SAPooledUITable starGrid;

	private int previousStars;
	private int newStars;

	/// <summary>
	/// The counts must be stored before Populate, because the per-cell callback reads them while
	/// the table is being built.
	/// </summary>
	public void Setup(int previousStars, int newStars, int maxStars) {
		this.previousStars = previousStars;
		this.newStars = newStars;
		starGrid.Populate(HandleTablePopulateCellHandle, maxStars);
	}

	private GameObject HandleTablePopulateCellHandle(SAPooledUITable table, int cellIndex)
	{
		// Example: previous 2, new 4, max 5 gives filled, filled, activating, activating, empty;
		// previous 4, new 2 gives filled, filled, deactivating, deactivating, empty.
		bool oldStar = cellIndex < previousStars;
		bool newStar = cellIndex < newStars;
		GameObject starPrefab;
		if(oldStar) {
			if(newStar) {
				starPrefab = filledStarPrefab;
			} else {
				starPrefab = deactivatingStarPrefab;
			}
		} else {
			if(newStar) {
				starPrefab = activatingStarPrefab;
			} else {
				starPrefab = emptyStarPrefab;
			}
		}
		return table.GetPooledInstance(starPrefab);
	}
}
