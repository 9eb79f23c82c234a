using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// The village editor: buildings are selected and, in edit mode, moved; a building being placed
/// stands in the world as a placeholder until it is placed or given up.
/// </summary>
public class WorldEditor : TileWorldComponent
{
	public readonly List<EntitySelectable> Selections = new List<EntitySelectable>();

	private TileEntity placement;

	public event Action<bool> EditModeChanged;

	/// <summary>
	/// True while a building is being moved or placed.
	/// </summary>
	public event Action<bool> MovingChanged;

	public bool EditMode { get; private set; }

	public bool Moving
	{
		get { return placement != null; }
	}

	public void StartEditMode()
	{
		SetEditMode(true);
	}

	/// <summary>
	/// Leaves edit mode, giving up a placement not yet done.
	/// </summary>
	public void CancelEditMode()
	{
		CancelPlacement();
		ClearSelection();
		SetEditMode(false);
	}

	private void SetEditMode(bool editMode)
	{
		if (EditMode != editMode)
		{
			EditMode = editMode;
			if (EditModeChanged != null)
			{
				EditModeChanged(editMode);
			}
		}
	}

	public void Select(TileEntity entity)
	{
		SetSelections(new List<TileEntity> { entity });
	}

	public void SetSelections(List<TileEntity> entities)
	{
		Selections.Clear();
		foreach (TileEntity entity in entities)
		{
			if (entity != null && entity.Selectable != null && !Selections.Contains(entity.Selectable))
			{
				Selections.Add(entity.Selectable);
			}
		}
		if (World.Triggers != null && Selections.Count > 0)
		{
			World.Triggers.TriggerSelectedEvent(Selections[0]);
		}
	}

	public void ClearSelection()
	{
		Selections.Clear();
	}

	/// <summary>
	/// Puts a placeholder of the building at the tile and selects it.
	/// </summary>
	public void StartPlacement(BuildingTemplate template, TilePosition tile)
	{
		CancelPlacement();
		placement = World.Factory.Create(template, World.Owners.UserOwner ?? World.DefensiveOwner, World.Factory.GenerateWeakId());
		placement.Position.SetTopLeftPosition(tile.x, tile.y, 0f);
		World.Entities.Add(placement);
		if (placement.Selectable != null)
		{
			placement.Selectable.Placeholder = true;
		}
		Select(placement);
		SetEditMode(true);
		if (MovingChanged != null)
		{
			MovingChanged(true);
		}
	}

	private void CancelPlacement()
	{
		if (placement != null)
		{
			TileEntity placeholder = placement;
			placement = null;
			placeholder.RemoveImmediately();
			if (MovingChanged != null)
			{
				MovingChanged(false);
			}
		}
	}
}
