/*
 * Base world component that builds entities from templates, assigns their ids, places them in the
 * world, and converts the world to and from village layout records. Create makes the entity and
 * hands it to the subclass's SetupEntity for its components; Add also positions the entity and
 * adds it to the world. Ids come from two counters: positive ones rise from 1, and weak ones fall
 * from -1000 and are used when a caller passes id 0. Loading a layout reassigns duplicate ids and
 * moves the positive counter past the highest id seen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public abstract class EntityFactory : TileWorldComponent 
{
	EntityTemplate OwnerTemplate;
    BuildingTemplate _slaveTemplate;

	public EntityFactory()
	{
        // Every owner entity made by CreatePlayerEntity uses this one plain template.
        OwnerTemplate = new EntityTemplate(Config.Root);
	}

    /// <summary>
    /// Create and configure a new entity based on the provided template and add it to the relevant TileWorld
    /// </summary>
    /// <returns>The new entity</returns>
	public TileEntity Add(EntityTemplate template, EntityOwner owner, int id, float x, float y, float z = 0)
	{
		TileEntity entity = Create(template, owner, id);
		entity.Position.SetCenterPosition(new Vector3(x, y, z));
		World.Entities.Add(entity);
		return entity;
	}

    /// <summary>
    /// Create and configure a new entity based on the provided template
    /// </summary>
    /// <returns>The new entity</returns>
    public TileEntity Create(EntityTemplate template, EntityOwner owner, int id, ShuttleTemplate shuttle = null)
	{
        // Id 0 means no id was given, so a negative weak id is assigned, starting at -1000 and
        // counting down.
        if (id == 0) id = GenerateWeakId();
		TileEntity entity = new TileEntity(template, owner, id);
        // The owner's own entity becomes the parent, so owner must not be null.
        entity.ParentEntity = owner.Entity;
        
        SetupEntity(entity, shuttle);
        return entity;
	}

	public abstract void SetupEntity(TileEntity entity, ShuttleTemplate shuttle);

    int nextUniqueIndex = 1;
    public int GenerateId()
    {
        return nextUniqueIndex++;
    }

    int nextWeakIndex = -1000;
    public int GenerateWeakId()
    {
        return nextWeakIndex--;
    }

    /// <summary>
    /// nextUniqueIndex is the next id to hand out, so this returns the last id issued, or 0 if none
    /// has been. Likewise GetLastWeakIndex returns -999 before any weak id is issued.
    /// </summary>
    public int GetLastUniqueIndex()
    {
        return nextUniqueIndex - 1;
    }

    public int GetLastWeakIndex()
    {
        return nextWeakIndex + 1;
    }

    public virtual EntityOwner CreatePlayerEntity(WorldPlayerInfo player)
    {
        EntityOwner owner = new EntityOwner(player);

        // Id 0 gives the owner entity a weak id. It is placed at (-5,-5), and the owner is then
        // attached to it as a component.
        TileEntity entity = Add(OwnerTemplate, owner, 0, -5, -5);
        entity.AddComponent(owner);

        return owner;
    }

	public virtual void PopulateFromLayoutTO(VillageLayout layout)
	{
		GameConfig root = Config.Shared;
        // max ends as the highest id in the layout (at least 1), and the positive counter
        // continues from max + 1.
        uint max = 1;
        foreach (LayoutEntity layoutEntity in layout.entities)
        {
            if (max < layoutEntity.id) max = layoutEntity.id;
        }

        // Prevent duplicated IDs from the layout (eg due to PVP replay corruption) from corrupting world state
        HashSet<uint> layoutIds = new HashSet<uint>();

		foreach (LayoutEntity property in layout.entities)
		{
            if (max < property.id) max = property.id;
            // Example: with ids 3, 7, 3, the first pass sets max to 7, so the second 3 becomes 8.
            // If a later entity already has id 8, it collides with the added 8 and becomes 9.
            if (!layoutIds.Add(property.id))
            {
                // The reassigned id is taken above the highest id in the layout, so it cannot clash
                // with ids later in the same layout.
                uint newId = ++max;
                layoutIds.Add(newId);
                Logger.ErrorCh(LogChannel.TILE_WORLD, "Conflicting entity index " + property.id + " reassigned to -> " + newId + " for a " + property.entityId);
                property.id = newId;
            }

            if (property.type == LayoutEntityType.BUILDING)
            {
                BuildingTemplate buildingTemplate = root.GetBuildingById(property.entityId);
                // A building whose template is missing, or which the subclass ignores, is skipped,
                // but its id still counts toward max.
                if (buildingTemplate != null && !ShouldIgnoreBuilding(buildingTemplate))
                {
                    EntityOwner owner = Owners.GetOwner(property.owner);
                    // After the entity is added at the layout position, it reads the rest of its
                    // state from the layout record.
                    this.Add(buildingTemplate, owner, (int)property.id, property.x, property.y).PopulateFromLayoutTO(property);
                }
            }
            else if (property.type == LayoutEntityType.TROOP)
            {
                TroopTemplate troopTemplate = root.GetTroopById(property.entityId);
                if (troopTemplate != null)
                {
                    EntityOwner owner = Owners.GetOwner(property.owner);

                    this.Add(troopTemplate, owner, (int)property.id, property.x, property.y).PopulateFromLayoutTO(property);
                }
            }
		}

		// Avoid ID clashes via token/particular villages
		nextUniqueIndex = (int)max + 1;
	}

    public bool ShouldIncludeEntityInLayoutTO(TileEntity entity)
    {
        // The default filter keeps only troops and buildings, so entities with other template
        // kinds, such as the plain-template owner entity, are left out.
        return entity.Template is TroopTemplate || entity.Template is BuildingTemplate;
    }

	public virtual VillageLayout PopulateLayoutTO(Func<TileEntity, bool> includePredicate = null)
	{
		VillageLayout layout = new VillageLayout();

        if (includePredicate == null)
        {
            includePredicate = this.ShouldIncludeEntityInLayoutTO;
        }

		List<LayoutEntity> entities = new List<LayoutEntity>();
		foreach(TileEntity entity in World.Entities.Entities)
		{
		    // An entity is written only if it allows layout output and also passes the predicate.
		    if (!entity.CanPopulateLayoutTO()) continue;
		    if (!includePredicate(entity)) continue;
			
			LayoutEntity layoutEntity = new LayoutEntity();
			entity.PopulateToLayoutTO(layoutEntity);
			entities.Add(layoutEntity);
		}
		
		layout.entities = entities.ToArray();
		return layout;
	}

    public virtual void ApplyRaidableResources(RaidableTO raidable)
    {
        foreach (RaidableBuildingTO raidBuilding in raidable.buildings)
        {
            int id = raidBuilding.buildingId;
            // Each raidable entry is found by a linear search on id. A missing building is logged
            // and skipped, and the other entries are still applied.
            TileEntity entity = World.Entities.Entities.Find(e => e.Id == id);
            if (entity != null)
            {
                EntityResourceStorage resourceComponent = entity.FindComponent<EntityResourceStorage>();
                // A building without storage gets one added, so any listed building can hold the
                // raided resources.
                if(resourceComponent == null)
                {
                    resourceComponent = new EntityResourceStorage();
                    entity.AddComponent(resourceComponent);
                }
                
                foreach (Resource res in raidBuilding.resource)
                {
                    resourceComponent.Resources.Set(res.type, res.amount);
                }

                // A stealable effect is added once for each matching entry in the list.
                entity.Effects.AddEffect(new ResourceStealableEffect());
            }
            else
            {
                Logger.ErrorCh(LogChannel.TILE_WORLD, "Failed to find raidable building id: " + id);
            }
        }
    }

    public BuildingTemplate GetLargeWallSlaveTempate(BuildingTemplate parent)
    {
        // Built on the first call and shared afterwards: the same 2x2, level -1 instance is
        // returned for every parent.
        if (_slaveTemplate == null)
        {
            _slaveTemplate = new BuildingTemplate(Config.Root);
            _slaveTemplate.id = Constants.WALL_SLAVE_ID;
            _slaveTemplate.level = -1;
            _slaveTemplate.width = 2;
            _slaveTemplate.height = 2;
        }
        return _slaveTemplate;
    }

    /// <summary>
    /// By default every building is kept; BattleEntityFactory overrides this to drop defence
    /// placeholders.
    /// </summary>
    protected virtual bool ShouldIgnoreBuilding(BuildingTemplate template)
    {
        return false;
    }
}
