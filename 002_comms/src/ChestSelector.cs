using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.model;

/// <summary>
/// The carousel of the chests the player keeps, one slot per kind of chest; a chest dragged to the
/// collector or tapped is confirmed for opening (when CanOpen allows).
/// </summary>
public class ChestSelector : MonoBehaviour
{
	public DraggableChestContainer ContainerPrefab;
	public GameObject ContainerParent;

	public event Func<bool> CanOpen;
	public event Action<DraggableChestItem> OnConfirmed;

	private readonly List<DraggableChestContainer> containers = new List<DraggableChestContainer>();

	public void Setup(List<InventoryItemTO> chests)
	{
		foreach (DraggableChestContainer container in containers)
		{
			if (container)
			{
				Destroy(container.gameObject);
			}
		}
		containers.Clear();
		if (!ContainerPrefab)
		{
			return;
		}
		GameObject parent = ContainerParent ? ContainerParent : gameObject;
		foreach (InventoryItemTO chest in chests)
		{
			DraggableChestContainer container = NGUITools.AddChild(parent, ContainerPrefab.gameObject).GetComponent<DraggableChestContainer>();
			container.CanOpen = AllowsOpening;
			container.OnConfirmed = Confirmed;
			container.Setup(chest.reward, chest.count);
			containers.Add(container);
		}
	}

	private bool AllowsOpening()
	{
		return CanOpen == null || CanOpen();
	}

	private void Confirmed(DraggableChestItem item)
	{
		if (OnConfirmed != null)
		{
			OnConfirmed(item);
		}
	}
}
