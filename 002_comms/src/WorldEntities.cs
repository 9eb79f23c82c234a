/*
 * Keeps the world's list of tile entities, ticks them each frame and drops those flagged as
 * removed, firing the Added and Removed callbacks. Buildings are checked for a valid position as
 * they are added, and failing ones are queued. InitialEntitiesPopulated or SyncValidatedBuildings
 * then relocates the queued buildings and records each move, and SyncValidatedBuildings also sends
 * the recorded moves as one edit command. Lookup and iteration helpers scan the same list, and the
 * callback-based ones stop early when the callback returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class WorldEntities : TileWorldComponent
{
	/// <summary>
	/// Invoked at the end of Add, after the entity is in Entities and parented to the world.
	/// </summary>
	public Action<TileEntity> Added;

	/// <summary>
	/// Invoked from Tick after the entity has left Entities and had OnRemoved called.
	/// </summary>
	public Action<TileEntity> Removed;


	/// <summary>
	/// Set by the first FindCastle call that finds a castle; later calls return it without
	/// searching.
	/// </summary>
	private TileEntity castle;

	public readonly List<TileEntity> Entities = new List<TileEntity>();
	/// <summary>
	/// Buildings that failed IsValidBuildingPosition when added, kept until the next validation
	/// pass.
	/// </summary>
	private List<TileEntity> invalidBuildings = new List<TileEntity>();
	/// <summary>
	/// Moves made during validation, held until SyncValidatedBuildings sends them.
	/// </summary>
	private List<MoveBuildingTO> validatedBuildings = new List<MoveBuildingTO>();


	public WorldEntities()
	{
		return;
	}

	public override void Tick(float deltaTime)
	{
		int i;
		// Walks backwards so RemoveAt(i) only shifts entries that were already visited.
		for(i = Entities.Count - 1; i >= 0; i = i + -1)
		{
			TileEntity entity;
			entity = Entities[i];
			if(entity.IsRemoved)
			{
				Entities.RemoveAt(i);
				// The entity leaves the list before OnRemoved and Removed run, so handlers no
				// longer find it in Entities.
				entity.OnRemoved();
				if(Removed != null)
				{
					Removed.Invoke(entity);
				}
			}
			else
			{
				entity.Tick(deltaTime);
			}
		}
		return;
	}

	public void Add(TileEntity entity)
	{
		Entities.Add(entity);
		entity.SetParent(World);
		if(entity.Template is BuildingTemplate)
		{
			CheckBuildingValidity(entity);
		}
		if(Added != null)
		{
			Added.Invoke(entity);
		}
		return;
	}

	public TileEntity GetEntityById(uint id)
	{
		return Entities.Find(((TileEntity entity) => {
			return entity.Id == id;
		}));
	}

	public void ForEachTargetableBuilding(WorldEntities.ForEachBuildingDelegate callback)
	{
		EntityBuilding building;
		int i;
		for(i = Entities.Count - 1; i >= 0; i = i + -1)
		{
			building = Entities[i].Building;
			// Unlike ForEachBuilding, this does not skip buildings flagged as removed; it filters
			// only on Targetable.
			if(building != null && building.Entity.Targetable && callback.Invoke(building) == false)
			{
				break;
			}
		}
		return;
	}

	public void ForEachBuilding(WorldEntities.ForEachBuildingDelegate callback)
	{
		EntityBuilding building;
		int i;
		for(i = Entities.Count - 1; i >= 0; i = i + -1)
		{
			building = Entities[i].Building;
			if(building != null && building.Entity.IsRemoved == false && callback.Invoke(building) == false)
			{
				break;
			}
		}
		return;
	}

	public int CountBuildings(BuildingSelector selector)
	{
		return Entities.Count(((TileEntity e) => {
			return e.Matches(selector);
		}));
	}

	public TileEntity FindCastle()
	{
		if(castle == null)
		{
			castle = Entities.Find(((TileEntity e) => {
				return ArrayUtils.Contains(EntityTemplateCommonUtils.GetTags(e.Template), "castle");
			}));
		}
		return castle;
	}

	public TileEntity FindWorkshop()
	{
		return Entities.Find(((TileEntity e) => {
			return e != null && e.TemplateAsBuilding != null && e.TemplateAsBuilding.buildingUpgradePath_id == "uti-workshop";
		}));
	}

	public bool HasCombinerLab()
	{
		return Entities.Exists(((TileEntity e) => {
			return e != null && e.TemplateAsBuilding != null && e.TemplateAsBuilding.type == BuildingType.CombinerLab;
		}));
	}

	public void ForEachEntity(WorldEntities.ForEachEntityDelegate callback, bool ignoreTargetable = false)
	{
		TileEntity entity;
		int i;
		for(i = Entities.Count - 1; i >= 0; i = i + -1)
		{
			entity = Entities[i];
			// When ignoreTargetable is true, every entity is visited regardless of its Targetable
			// flag.
			if((entity.Targetable || ignoreTargetable) && callback.Invoke(entity) == false)
			{
				break;
			}
		}
		return;
	}

	public IEnumerable<EntityBuilding> IterateBuildings()
	{
		foreach(TileEntity entity in Entities)
		{
			EntityBuilding building = entity.Building;
			if(building != null)
			{
				yield return building;
			}
		}
	}

	public override void InitialEntitiesPopulated()
	{
		base.InitialEntitiesPopulated();
		ValidateBuildingPositions();
		return;
	}

	private bool IsValidBuildingPosition(TileEntity entity)
	{
		// Obstacles count as valid wherever they are placed.
		if(entity.TemplateAsBuilding != null && entity.TemplateAsBuilding.type == BuildingType.Obstacle)
		{
			return true;
		}
		Vector3 center;
		Vector2? position;
		center = entity.CenterPosition;
		position = Setup.GetValidPosition(entity);
		// Without a fixed position, the building is valid if its center truncates to an in-range
		// tile; a center of (-1.5, 3) becomes (-1, 3) and is judged by Tiles.InRange.
		if(!position.HasValue)
		{
			return Tiles.InRange((int)center.x, (int)center.y);
		}
		// With a fixed position, the center must match it exactly on both axes.
		return center.x == position.Value.x && center.y == position.Value.y;
	}

	private void ValidateBuildingPositions()
	{
		Vector3 topLeft;
		foreach(TileEntity entity in invalidBuildings)
		{
			if(IsValidBuildingPosition(entity))
			{
			}
			else
			{
				EntityPosition position = entity.Position;
				MoveBuildingTO moveTo;
				Vector2? newPos;
				TilePosition freePosition;
				moveTo = new MoveBuildingTO();
				moveTo.id = entity.Uid;
				moveTo.previousX = position.TopLeft.x;
				moveTo.previousY = position.TopLeft.y;
				newPos = Setup.GetValidPosition(entity);
				if(!newPos.HasValue)
				{
					// The search starts a quarter of the way into the map, for example at (10, 10)
					// on a 40 by 40 map. A negative coordinate in the result leaves the building
					// where it is and records no move, even though the warning below is still
					// logged.
					freePosition = TileWorldUtils.FindFreeSpaceToFit(World, new TilePosition(Setup.Width / 4, Setup.Height / 4), new Vector2((float)position.TileWidth, (float)position.TileHeight));
					Logger.WarnCh("tileworld", new object[]{ string.Concat(new object[]{ "Found invalid building : ", entity, "... Moved to: ", freePosition }) });
					if(freePosition.x >= 0 && freePosition.y >= 0)
					{
						moveTo.newX = freePosition.x;
						moveTo.newY = freePosition.y;
						validatedBuildings.Add(moveTo);
						position.SetTopLeftPosition(freePosition.x, freePosition.y, 0f);
					}
				}
				else
				{
					Logger.WarnCh("tileworld", new object[]{ string.Concat(new object[]{ "Found building in incorrect position : ", entity, "... Moved to: [", newPos.Value.x, ", ", newPos.Value.y, "]" }) });
					// The fixed position is a center, so the recorded new coordinates are read
					// back from TopLeft after moving.
					position.SetCenterPosition(newPos.Value.x, newPos.Value.y, 0f);
					topLeft = position.TopLeft;
					moveTo.newX = topLeft.x;
					moveTo.newY = topLeft.y;
					validatedBuildings.Add(moveTo);
				}
			}
		}
		// Cleared for every entry, moved or not, so the same buildings are not checked again on
		// the next pass.
		invalidBuildings.Clear();
		return;
	}

	public void SyncValidatedBuildings()
	{
		ValidateBuildingPositions();
		if(validatedBuildings.Count > 0)
		{
			// All moves collected since the last sync go out in one command, and the list is then
			// emptied.
			comms.EditVillageCommand.CreateAndEnqueue(validatedBuildings);
			validatedBuildings.Clear();
		}
		return;
	}

	public TileEntity CreateShuttle(ShuttleTemplate template, EntityOwner shuttleOwner)
	{
		TileEntity entity;
		if(template == null || template.shuttleTemplate == null)
		{
			Logger.Warn(new object[]{ "Shuttle template does not exist" });
			return null;
		}
		World.WorldSession.RecordLog("CreateShuttle");
		entity = World.Factory.Create(template.shuttleTemplate, shuttleOwner, World.Factory.GenerateWeakId(), template);
		entity.Position.SetCenterPosition(GameFeatures.Instance.Shuttle_SpawnPointX, GameFeatures.Instance.Shuttle_SpawnPointY, GameFeatures.Instance.Shuttle_SpawnPointZ);
		World.Entities.Add(entity);
		return entity;
	}

	public TileEntity FindShuttle(ShuttleTemplate template)
	{
		foreach(TileEntity e in Entities)
		{
			// Shuttles are matched as troop entities whose shuttle template id equals the given
			// template's id.
			if(e.TemplateAsTroop != null && e.ShuttleTemplate != null && e.ShuttleTemplate.id == template.id)
			{
				return e;
			}
		}
		return null;
	}

	public TileEntity FindSpaceBridge()
	{
		foreach(TileEntity e in Entities)
		{
			if(e.TemplateAsBuilding != null && e.TemplateAsBuilding.type == BuildingType.SpaceBridge)
			{
				return e;
			}
		}
		return null;
	}

	private void CheckBuildingValidity(TileEntity entity)
	{
		if(IsValidBuildingPosition(entity) == false)
		{
			invalidBuildings.Add(entity);
		}
		// A building with a fixed position that is still tagged movable is kept, and only a
		// warning is logged.
		if(Setup.GetValidPosition(entity).HasValue)
		{
			EntitySelectable selectable;
			selectable = entity.Selectable;
			if(selectable != null && selectable.HasMovableTag)
			{
				Logger.WarnCh("tileworld", new object[]{ string.Concat("Found building in with a set position, but is still set to be movable: ", entity) });
			}
		}
		return;
	}


	/// <summary>
	/// Returning false stops the iteration.
	/// </summary>
	public delegate bool ForEachBuildingDelegate(EntityBuilding building);

	public delegate bool ForEachEntityDelegate(TileEntity entity);
}
