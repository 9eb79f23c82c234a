using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A chest the player can drag to the collector (or tap) to open: it reports taps, the start of a
/// drag and where the drag ended.
/// </summary>
public class DraggableChestItem : MonoBehaviour
{
	public PortraitPanelSymbol Portrait;

	public ChestReward Item { get; private set; }

	public event Action<DraggableChestItem> OnClicked;
	public event Action<DraggableChestItem> OnDragStarted;
	public event Action<DraggableChestItem, bool> OnDragReleased;

	public void Setup(BaseReward reward, int quantity)
	{
		Item = reward as ChestReward;
		if (Portrait)
		{
			Portrait.SetTemplate(reward, quantity, false);
		}
	}

	void OnClick()
	{
		if (OnClicked != null)
		{
			OnClicked(this);
		}
	}

	void OnDragStart()
	{
		if (OnDragStarted != null)
		{
			OnDragStarted(this);
		}
	}

	/// <summary>
	/// A drag ending over the collector collects the chest.
	/// </summary>
	void OnDragEnd()
	{
		GameObject under = UICamera.hoveredObject;
		bool collected = under && under.GetComponentInParent<DraggableChestCollector>();
		if (OnDragReleased != null)
		{
			OnDragReleased(this, collected);
		}
	}
}
