using UnityEngine;

/// <summary>
/// The tip a visited base shows about its buildings: what tapping one tells.
/// </summary>
public class BuildingInfoTip : MonoBehaviour
{
	[SerializeField] private UILabel message;

	void OnEnable()
	{
		PopulateUtil.Populate(message, Lang.Tran("visit-building-info", "Tap a building to see its details"));
	}
}
