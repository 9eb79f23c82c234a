using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The label over a troop in the squad selection: its slot number of the shuttle's and its name,
/// following the troop's 3D view.
/// </summary>
public class BattleSelectedTroopOverlay : MonoBehaviour
{
	public UILabel SlotLabel;
	public UILabel NameLabel;

	private Troop3DContainer tracked;

	public void Track(Troop3DContainer container)
	{
		tracked = container;
	}

	public void Setup(TroopTemplate troop, int slotIndex, int slotCount)
	{
		PopulateUtil.Populate(SlotLabel, (slotIndex + 1) + "/" + slotCount);
		PopulateUtil.Activate(NameLabel, troop == null ? null : Lang.Tran(EntityConfigUtils.GetName(troop)));
	}

	void LateUpdate()
	{
		if (tracked)
		{
			transform.position = tracked.transform.position;
		}
	}
}
