using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A building's model shown in a dialog: the model of its faction is placed under the portrait's
/// camera widget.
/// </summary>
public class Entity3DPortrait : MonoBehaviour
{
	public SAUICameraWidget CameraWidget;

	public void Setup(BuildingTemplate building)
	{
		UnityAsset asset = FactionUtils.Resolve(building.factionPrefab, null) ?? EntityTemplateCommonUtils.GetPrefab(building, null);
		GameObject prefab = asset == null ? null : ResourceLoader.Instance.Load<GameObject>(asset);
		if (!prefab || !CameraWidget)
		{
			return;
		}
		GameObject model = Instantiate(prefab);
		model.BroadcastMessage("PrepareForPortrait", building, SendMessageOptions.DontRequireReceiver);
		CameraWidget.Setup(model, building.buildingUpgradePath == null ? 1f : building.buildingUpgradePath.ui3DPortraitScale, 1f);
	}
}
