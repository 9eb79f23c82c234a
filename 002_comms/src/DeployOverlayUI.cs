using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The marker under the player's finger while a troop, boost or technique is aimed: it follows the
/// point, shows whether the point is allowed, and goes when the aim is done or given up.
/// </summary>
public class DeployOverlayUI : MonoBehaviour
{
	public GameObject ValidMarker;

	public GameObject InvalidMarker;

	public UILabel NameLabel;

	public void UpdatePosition(Vector3 worldPosition, bool valid)
	{
		transform.position = TileViewUtils.UIPositionFromWorldView(TileViewUtils.ModelToView(worldPosition), transform);
		GameObjectUtils.SetActiveIfExists(ValidMarker, valid);
		GameObjectUtils.SetActiveIfExists(InvalidMarker, !valid);
	}

	public void SetBoost(BattleBoost boost)
	{
		if (NameLabel != null && boost != null)
		{
			NameLabel.text = Lang.Tran(boost.name, boost.name);
		}
	}

	public void SetTroop(TroopTemplate troop)
	{
		if (NameLabel != null && troop != null)
		{
			NameLabel.text = Lang.Tran(EntityTemplateCommonUtils.GetName(troop));
		}
	}

	public void Deployed()
	{
		Destroy(gameObject);
	}

	public void Cancelled()
	{
		Destroy(gameObject);
	}
}
