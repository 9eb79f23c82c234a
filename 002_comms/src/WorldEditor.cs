using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// The village editor: buildings are selected and, in edit mode, moved; a building being placed
/// stands in the world as a placeholder until it is placed or given up.
/// </summary>
public class WorldEditor : TileWorldComponent
{
	public readonly List<EntitySelectable> Selections = new List<EntitySelectable>();

	private TileEntity placement;

	/// <summary>
	/// The top-left tiles that the buildings moved in this edit stood on before.
	/// </summary>
	private readonly Dictionary<TileEntity, TilePosition> moved = new Dictionary<TileEntity, TilePosition>();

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
	/// Leaves edit mode, giving up a placement not yet done and putting the moved buildings back.
	/// </summary>
	public void CancelEditMode()
	{
		CancelPlacement();
		foreach (KeyValuePair<TileEntity, TilePosition> move in moved)
		{
			move.Key.Position.SetTopLeftPosition(move.Value.x, move.Value.y);
		}
		moved.Clear();
		ClearSelection();
		SetEditMode(false);
	}

	/// <summary>
	/// Leaves edit mode keeping what was done: the building being placed starts to be built, and
	/// the buildings moved go to the server in one layout edit.
	/// </summary>
	public void ConfirmEditMode()
	{
		if (placement != null)
		{
			TileEntity placed = placement;
			placement = null;
			placed.Selectable.Placeholder = false;
			comms.StartBuildingCommand.CreateAndEnqueue(placed.Building);
			if (MovingChanged != null)
			{
				MovingChanged(false);
			}
		}
		List<MoveBuildingTO> moves = new List<MoveBuildingTO>();
		foreach (KeyValuePair<TileEntity, TilePosition> move in moved)
		{
			TilePosition now = move.Key.Position.TopLeft;
			if (!move.Key.IsRemoved && (now.x != move.Value.x || now.y != move.Value.y))
			{
				moves.Add(new MoveBuildingTO { id = move.Key.Uid, previousX = move.Value.x, previousY = move.Value.y, newX = now.x, newY = now.y });
			}
		}
		moved.Clear();
		if (moves.Count > 0)
		{
			comms.EditVillageCommand.CreateAndEnqueue(moves);
		}
		ClearSelection();
		SetEditMode(false);
	}

	/// <summary>
	/// Drags the selected building in edit mode so that its top-left corner is on the tile, when it
	/// may be moved (tagged "movable", or being placed) and the ground there is free. True when it
	/// moved.
	/// </summary>
	public bool MoveSelection(TilePosition tile)
	{
		if (!EditMode || Selections.Count == 0)
		{
			return false;
		}
		TileEntity entity = Selections[0].Entity;
		if ((entity != placement && !Selections[0].HasMovableTag) || !IsFreeFor(entity, tile))
		{
			return false;
		}
		if (entity != placement && !moved.ContainsKey(entity))
		{
			moved[entity] = entity.Position.TopLeft;
		}
		entity.Position.SetTopLeftPosition(tile.x, tile.y);
		return true;
	}

	private bool IsFreeFor(TileEntity entity, TilePosition tile)
	{
		for (int x = tile.x; x < tile.x + entity.Position.TileWidth; x++)
		{
			for (int y = tile.y; y < tile.y + entity.Position.TileHeight; y++)
			{
				TileContainer container = Tiles.Get(x, y);
				if (container == null || !Tiles.IsTileWalkable(x, y) || (container.GetContainedBuilding() != null && container.GetContainedBuilding() != entity))
				{
					return false;
				}
			}
		}
		return true;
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

	/// <summary>
	/// A tap on the entity selects it. Outside edit mode a tap on one of the player's buildings not
	/// at work also collects what it produced, the stones it holds (a building that adds to the
	/// stone cap), and charges it when it has charges and none is running.
	/// </summary>
	public void Select(TileEntity entity)
	{
		SetSelections(new List<TileEntity> { entity });
		if (EditMode || entity == null || entity.Building == null || entity.Building.WorkInProgress || entity.Owner.PlayerInfo.Profile != UserProfile.Current)
		{
			return;
		}
		ResourceHarvestEntity harvest = entity.FindComponent<ResourceHarvestEntity>();
		if (harvest != null && harvest.GetResourceAmountForTime(ServerTime.Instance.GetCurrentTime(), true) > 0)
		{
			comms.HarvestResourceCommand.CreateAndEnqueue(harvest);
		}
		if (entity.TemplateAsBuilding.extraStoneCap > 0)
		{
			comms.HarvestStonesCommand.TryCreateAndEnqueue();
		}
		EntityBuildingCharges charges = entity.FindComponent<EntityBuildingCharges>();
		if (charges != null && charges.GetCurrentCharge() == null)
		{
			comms.ChargeBuildingCommand.TryAndEnqueue(charges);
		}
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

	/// <summary>
	/// A building being placed stays selected.
	/// </summary>
	public void ClearSelection()
	{
		Selections.Clear();
		if (placement != null)
		{
			Selections.Add(placement.Selectable);
		}
	}

	/// <summary>
	/// Puts a placeholder of the building at the tile and selects it.
	/// </summary>
	public void StartPlacement(BuildingTemplate template, TilePosition tile)
	{
		CancelPlacement();
		placement = World.Factory.Add(template, World.Owners.UserOwner ?? World.DefensiveOwner, World.Factory.GenerateId(), tile.x + template.width * 0.5f, tile.y + template.height * 0.5f);
		placement.Selectable.Placeholder = true;
		SetEditMode(true);
		Select(placement);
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
