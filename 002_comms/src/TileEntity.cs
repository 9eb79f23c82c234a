/*
 * Holds one game entity as a list of components that are built in the constructor, bound to a
 * world once through SetParent, and then advanced each frame by Tick with a delta scaled by
 * TickRate. The order of Components is the order of ticking, view population and layout
 * serialization. While any component has paused the entity, only the most recently paused
 * component and Position advance, and queued tasks wait. Removal has two steps: Remove marks the
 * entity and casts its on-destroy abilities, and OnRemoved notifies components, the owner and
 * listeners; RemoveImmediately runs both outside the world tick. Tags are the template tags,
 * adjusted by effects and rebuilt only when read after a change.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;
using System;
using System.Text;

/// <summary>
/// Represents a single Entity (single unit, castle what have you) in-game.
/// 
/// All logic itself resides somewhere in the TileEntity or the EntityComponents
/// </summary>
public class TileEntity
{
	public int CommandInputId;

	public readonly EntityTemplate Template;
	public readonly EntityOwner Owner;
	/// <summary>
	/// Starts equal to Owner in the constructor; unlike Owner it can be reassigned later.
	/// </summary>
	public EntityOwner AssumedOwner;
	public TileEntity ParentEntity;
	public CastModifier CastingModifier;
	
	/// <summary>
	/// List order is tick order: FormChange and Technique, when present, come before Position,
	/// Status, Effects and Abilities.
	/// </summary>
	public readonly List<EntityComponent> Components = new List<EntityComponent>();

	/// <summary>
	/// Used as a stack that is created on first use; while it is non-empty, Tick runs only its last
	/// entry plus Position.
	/// </summary>
	private List<EntityComponent> pausedForComponents;
	public bool ViewRepresentable = true;
	public bool DebugSelected;
	
	/// <summary>
	/// Multiplies every delta passed to Tick and the result of GetViewTimeSinceFrame; for example,
	/// 0.5 makes the entity advance half as fast.
	/// </summary>
	private float _tickRate = 1f;
	
	private EntitySelectable _selectable;
	private EntityBuilding _building;
	
	private string variantName;

	/// <summary>
	/// Counts down by the scaled delta in Tick; CanAvoidKnockback succeeds only at or below zero
	/// and then resets it.
	/// </summary>
	private float knockbackCooldown;
	
	private readonly List<TileTask> tasks = new List<TileTask>();
	/// <summary>
	/// Mirrors whether tasks is non-empty, so Tick can skip the task loop.
	/// </summary>
	private bool hasTasks = false;
	/// <summary>
	/// WHATEVS means not computed yet; IsWall fills it on first call.
	/// </summary>
	private BooleanOrDontCare isWall = BooleanOrDontCare.WHATEVS;
    /// <summary>
    /// -1 means not computed yet; see GetDistanceFromCastle.
    /// </summary>
    private float distFromCastle = -1;

	/// <summary>
	/// The constructor is to set all the permanent attributes of the TileEntity
	/// 
	/// Should NOT contain gameplay logic.
	/// 
	/// Also, anything that initializes EntityComponents should be done here,
	/// but then you use a new Entity(EntityComponent[]) that contain all such things. 
	/// </summary>
	/// <param name="template"></param>
	/// <param name="owner"></param>
	/// <param name="id"></param>
	public TileEntity(EntityTemplate template, EntityOwner owner, int id)
	{
		if (template == null)
			throw new Exception("TileEntity constructed with null EntityTemplate.");
		if (owner == null)
			throw new Exception("TileEntity constructed with null EntityOwner.");
		Id = id;
		Template = template;
		AssumedOwner = Owner = owner;
		knockbackCooldown = 0;

		Position = new EntityPosition();
		Status = new EntityStatus(template);
		Effects = new EntityEffects();
		Abilities = new EntityAbilities();

		// A troop gets a Technique only when its config defines one, while a combiner level always
		// gets one.
		if (template is TroopTemplate)
		{
			FormChange = new EntityFormChange();
			AddComponent(FormChange);
			
			if (EntityConfigUtils.GetTechnique(template as TroopTemplate) != null)
			{
				Technique = new EntityTechnique();
				AddComponent(Technique);
			}
		}
		if (template is CombinerLevelTemplate)
		{
			FormChange = new EntityFormChange();
			AddComponent(FormChange);
			
			Technique = new EntityTechnique();
			AddComponent(Technique);
		}

		// World is still null here, so AddComponent does not call SetParent on these;
		// SetParent(TileWorld) does it later for all of them.
		AddComponent(Position);
		AddComponent(Status);
		AddComponent(Effects);
		AddComponent(Abilities);
	}

	/// <summary>
	/// Called whenever the ent. spawn()s/summon()s something magical.
	/// </summary>
	public event Action<TileEntity> OnSpawnedEntity;
	
	/// <summary>
	/// Called whenever the variant was changed.
	/// </summary>
	public event Action<EntityVariantTemplate> OnVariantChanged;

	/// <summary>
	/// Called whenever the client receives an explicit AnimationEvent.
	/// </summary>
	public event Action<string> OnAnimationEvent;

	/// <summary>
	/// Called whenever TileEntity is Remove()d.
	/// </summary>
	public event Action<TileEntity> Removed;
	
	/// <summary>
	/// The unique identifier of the ent. Unit/Building can share Ids (versions), 
	/// but share not Uids (implementation).
	/// </summary>
	public uint Uid
	{
		// Clamps negative Ids to zero, so Id -5 gives Uid 0 and Id 7 gives Uid 7.
		get { return (uint)(Id < 0 ? 0 : Id); }
	}

	/// <summary>
	/// The unique identifier of the ent. Unit/Building can share Ids (versions), 
	/// but share not Uids (implementation).
	/// </summary>
	public int Id { get; private set; }

	public BuildingTemplate TemplateAsBuilding
	{
		get { return Template as BuildingTemplate; }
	}

	public TroopTemplate TemplateAsTroop
	{
		get { return Template as TroopTemplate; }
	}

	public CombinerLevelTemplate TemplateAsCombiner
	{
		get { return Template as CombinerLevelTemplate; }
	}

	public bool IsUnit
	{
		get { return Template is TroopTemplate || Template is CombinerLevelTemplate; }
	}
	
	public TileWorld World { get; private set; }

	public TileMap Tiles
	{
		// Tiles, Caster and EffectsCaster read World, so they need SetParent to have run first.
		get { return World.Tiles; }
	}

	public AbilityCaster Caster
	{
		get { return World.AbilitiesCaster; }
	}

	public EffectsFactory EffectsCaster
	{
		get
		{
			return World.EffectsCaster;
		}
	}

	public EntityPosition Position { get; private set; }

	public EntityStatus Status { get; private set; }

	public EntityEffects Effects { get; private set; }

	public EntityAbilities Abilities { get; private set; }
	
	public EntityNavigation Navigation { get; private set; }
	
	public EntityFormChange FormChange { get; private set; }
	
	public EntityTechnique Technique { get; private set; }

	/// <summary>
	/// If this TileEntity is a TroopController, it might be a better idea to use
	/// TargetingComponent? 
	/// </summary>
	public TileEntity TargetEntity
	{
		get
		{
			// Without a navigation component there is no target, so this returns null.
			EntityNavigation path = Navigation;
			return path == null ? null : path.TargetEntity;
		}
	}

	/// <summary>
	/// The center of the model.
	/// </summary>
	public Vector3 CenterPosition
	{
		get { return Position.Center; }
	}

    /// <summary>
    /// Immediate view position. Does not know of CurveModifier.Move.
    /// </summary>
    public Vector3 ViewPosition
	{
		get { return TileViewUtils.ModelToView(Position.Center); }
	}

	/// <summary>
	/// The position of the view that is used for command responses such as an attack maneouvre.
	/// 
	/// Must be projected by HalfTick.
	/// 
	/// Must be executed after HalfTick.
	/// 
	/// Should only be used for Views.
	/// </summary>
	public Vector3 ProjectedViewPosition
	{
		get
		{
                // While paused, navigation does not tick, so the current view position is used
                // instead of a projected one.
                List<EntityComponent> paused = pausedForComponents;
                if (paused != null && paused.Count > 0)
                    return ViewPosition;

                return Navigation == null ? ViewPosition : Navigation.GetProjectedViewPosition();
		}
	}

	public Quaternion ProjectedViewOrientation
	{
		get { return Navigation == null ? Quaternion.identity : Navigation.GetProjectedViewOrientation(); }
	}

	/// <summary>
	/// Don't look at it after Remove.
	/// </summary>
	public bool IsRemoved { get; private set; }
	
	public float TickRate
	{
		get { return _tickRate; }
		set { _tickRate = value; }
	}

	/// <summary>
	/// Whether this entity can be targeted. 
	/// </summary>
	public bool Targetable
	{
		// An entity is targetable only when it is not removed, has positive TargetableHealth, and
		// its navigation, if it has one, agrees.
		get { return !IsRemoved && Status.TargetableHealth > 0 && (Navigation == null || Navigation.IsTargetable()); }
	}

	public EntitySelectable Selectable
	{
		get
		{
			// The lookup result is cached only when found; while no EntitySelectable exists, every
			// read searches again and picks up one added later.
			if (_selectable == null)
				_selectable = FindComponent<EntitySelectable>();
			return _selectable;
		}
	}

	public EntityBuilding Building
	{
		get
		{
			if (_building == null)
				_building = FindComponent<EntityBuilding>();
			return _building;
		}
	}
	
	/// <summary>
	/// A shuttle (flying transport) flies in a straight line from its entrance,
	/// through the middle of the castle, and then disappears again. 
	/// 
	/// This is the configuration which does it.
	/// </summary>
	public ShuttleTemplate ShuttleTemplate { get; set; }
	
	/// <summary>
	/// Projectile/Turret shot count..
	/// </summary>
	public int ShotsFired { get; set; }

	public string VariantName
	{
		get { return variantName; }
		set
		{
			// A null or empty name clears the variant; an unknown name is logged and the old
			// variant stays. The event still fires when the same name is set again.
			if (string.IsNullOrEmpty(value) == false
				&& EntityConfigUtils.GetVariant(Template, value) == null)
			{
				Logger.Warn(string.Format("Variant '{0}' cannot be found. Doing nothing.", value));
				return;
			}

			variantName = value;
			if (OnVariantChanged != null)
				OnVariantChanged(Variant);
		}
	}

	public EntityVariantTemplate Variant
	{
		// Resolved from config on every read, so it always follows the current VariantName.
		get { return EntityConfigUtils.GetVariant(Template, VariantName); }
	}
	
	public void SetParent(TileWorld world)
	{
		// A second call throws. Components get SetParent in list order, and then the owner is
		// notified; later components are bound by AddComponent.
		if (World != null)
			throw new Exception("TileEntity already has parent.");
		World = world;

		int count = Components.Count;
		for (int i = 0; i < count; i++)
			Components[i].SetParent(this);
		Owner.OnOwnedEntityAdded(this);
	}

	public void Tick(float deltaTime)
	{
		// Every timer below, including knockbackCooldown, uses the scaled delta.
		deltaTime *= TickRate;
		
		if (knockbackCooldown > 0)
			knockbackCooldown -= deltaTime;
		
		// Paused branch: only the top paused component and Position advance. Other components and
		// all tasks stay frozen until the stack empties.
		if (pausedForComponents != null && pausedForComponents.Count > 0)
		{
			if (pausedForComponents.Count > 0)
			{
				int tIdx = pausedForComponents.Count - 1;
				pausedForComponents[tIdx].Tick(deltaTime);
			}

			Position.Tick(deltaTime);
		}
		else
		{
			// The count is read once, so components appended during this loop first tick on the
			// next frame.
			int count = Components.Count;
			for (int i = 0; i < count; i++)
				Components[i].Tick(deltaTime);
		
			if (hasTasks)
			{
				// Iterating backward lets RemoveAt drop finished tasks, those whose Tick returned
				// true, without skipping any. Tasks started during the loop are appended past i
				// and first run next frame.
				for (int i = tasks.Count - 1; i >= 0; i--)
				{
					if (tasks[i].Tick())
						tasks.RemoveAt(i);
				}
				hasTasks = tasks.Count > 0;
			}
		}
	}
	
	public void AddComponent(EntityComponent component, EntityComponent before = null)
	{
		// If before is null or not in the list, the component is appended at the end.
		int index = -1;
		if (before != null)
			index = Components.IndexOf(before);
		if (index >= 0)
			Components.Insert(index, component);
		else
			Components.Add(component);

		// Only one navigation is kept: the old one gets OnRemoved, leaves Components and loses its
		// tasks, and the new one, already inserted, takes its place.
		EntityNavigation navigation = component as EntityNavigation;
		if (navigation != null)
		{
			if (Navigation != null)
			{
				TileLogger.Log(this, () => "Replaced previous navigation " + Navigation + " with " + component);
				Navigation.OnRemoved();
				Components.Remove(Navigation);
				tasks.RemoveAll(t => t.Parent == Navigation);
			}
			Navigation = navigation;
		}

		// If the world is not set yet, SetParent(TileWorld) binds this component later.
		if (World != null)
			component.SetParent(this);
	}

	public T FindComponent<T>()
		where T : EntityComponent
	{
		// Returns the first component in list order that is T or derives from it, or null if none
		// is found.
		int count = Components.Count;
		for (int i = 0; i < count; i++)
		{
			EntityComponent component = Components[i];
			if (component is T)
				return (T)component;
		}
		return null;
	}

	public bool Matches(BuildingSelector selector)
	{
		// These checks pass only for a live, non-placeholder building; a null selector then
		// matches any such building.
		if (TemplateAsBuilding == null)
			return false;
		if (Selectable.Placeholder)
			return false;
		if (IsRemoved)
			return false;
		if (selector == null)
			return true;
		// When an upgrade path is given, the building must be on that same path id.
		if (selector.upgradePath != null && selector.upgradePath_id != TemplateAsBuilding.buildingUpgradePath_id)
			return false;
		// Tri-state filter: WHATEVS skips the check, TRUE requires WorkInProgress and FALSE
		// requires its absence. readyToFinish below works the same way.
		if (selector.underConstruction != BooleanOrDontCare.WHATEVS
			&& (selector.underConstruction == BooleanOrDontCare.TRUE) != Building.WorkInProgress)
			return false;
		if (selector.readyToFinish != BooleanOrDontCare.WHATEVS
			&& (selector.readyToFinish == BooleanOrDontCare.TRUE) != Building.CanFinishWork())
			return false;
		if (selector.levelRange != null)
		{
			int level = Building.EffectiveLevel;
			// Both bounds are inclusive: with min 2 and max 4, levels 2, 3 and 4 match.
			if (level < selector.levelRange.min || level > selector.levelRange.max)
				return false;
		}
		if (String.IsNullOrEmpty(selector.tag) == false)
		{
			// Uses template tags only, not the effect-adjusted Tags.
			if (ArrayUtils.Contains<string>(EntityTemplateCommonUtils.GetTags(Template), selector.tag) == false)
				return false;
		}
		return true;
	}

	public bool Matches(EntitySelector selector)
	{
		// A null selector matches anything. Otherwise the first non-empty field decides alone, in
		// the order entityId, templateId, building. An entityId of "12" matches Id 12, and a
		// selector with nothing set matches nothing.
		if (selector == null)
			return true;
		if (String.IsNullOrEmpty(selector.entityId) == false)
			return selector.entityId == Id.ToString();
		else if (String.IsNullOrEmpty(selector.templateId) == false)
			return selector.templateId == ConfigUtils.GetId(Template);
		else if (selector.building != null)
			return Matches(selector.building);

		return false;
	}
	
	public void PopulateViewComponents(GameObject go)
	{
		int count = Components.Count;
		for (int i = 0; i < count; i++)
			Components[i].PopulateViewComponents(go);
	}

	public void PopulateFromLayoutTO(LayoutEntity to)
	{
		// Id is overwritten before components read the layout, so they see the restored Id.
		Id = (int)to.id;
		Components.ForEach(c => c.PopulateFromLayoutTO(to));
	}

	public bool CanPopulateLayoutTO()
	{
		// Only live buildings that have no placement parent are written to a layout.
		return IsRemoved == false && Building != null && Building.PlacementParent == null;
	}
	
	public void PopulateToLayoutTO(LayoutEntity to)
	{
		// Uid writes negative Ids as 0. Type and entityId are set only for troop and building
		// templates; for any other template they are left as they were.
		to.id = Uid;
		to.owner = Owner.PlayerInfo.Index;
		if (Template is TroopTemplate)
		{
			to.type = LayoutEntityType.TROOP;
			to.entityId = (Template as TroopTemplate).id;
		}
		else if (Template is BuildingTemplate)
		{
			to.type = LayoutEntityType.BUILDING;
			to.entityId = (Template as BuildingTemplate).id;
		}
		Components.ForEach(c => c.PopulateToLayoutTO(to));
	}

	public void Remove()
	{
		if (IsRemoved == false)
		{
			// The flag is set before casting, so a repeated call does nothing. Remove itself does
			// not call OnRemoved or take the entity out of the world list.
			IsRemoved = true;

			CastAbilities(Abilities.CastCustomAbilityImmediately, GetAbilitiesOnDestroy(), CastData.CreateSelfCast(this));
			// Stronghold damage applies only in an attack world and only for non-wall buildings
			// with a positive defensive value.
			if (World.AttackerState != null)
			{
				if (TemplateAsBuilding != null && !EntityConfigUtils.IsWall(TemplateAsBuilding) && TemplateAsBuilding.defensiveValue > 0)
				{
					World.DoDamageToStrongholdForDestroyedBuilding();
				}

			}
		}
	}

	public void ProjectileWithinProximity(CastData castData)
	{
		CastAbilities(Abilities.CastProjectileWithinProximityAbility, GetAbilitiesProjectileWithinProximity(), castData);
	}

	void CastAbilities(Action<AbilityTemplate, CastData> cast, AbilityTemplate[] abilities, CastData castData)
	{
		// Null entries in the ability array are logged and skipped; the rest are cast in array
		// order.
		if (abilities.Length > 0)
		{
			foreach (AbilityTemplate t in abilities)
			{
				if (t != null)
					cast(t, castData);
				else
					Logger.WarnCh("config", ConfigUtils.GetId(Template) + " contains a null ability");
			}
		}
	}

	public void OnRemoved()
	{
		// Components are notified first, then the owner, then Removed listeners.
		int count = Components.Count;
		for (int i = 0; i < count; i++)
			Components[i].OnRemoved();
		
		Owner.OnOwnedEntityRemoved(this);

		if (Removed != null)
			Removed(this);
	}
	
	public void RemoveImmediately()
	{
		// This does nothing if Remove was already called. Inside the engine tick it marks and
		// casts, but it leaves the entity in the list and skips OnRemoved.
		if (!IsRemoved)
		{
			Remove();
			if (!World.WithinEngine)
			{
				World.Entities.Entities.Remove(this);
				OnRemoved();
				// Determinism logs cover only entities with non-negative Ids.
				if (World.WorldSession.RecordDeterminismLogs && Id >= 0)
				{
					World.WorldSession.RecordLog("REMOVE IMMEDIATE " + DeterministicString());
				}
			}
			else
			{
				Logger.ErrorCh("tileworld", ErrorCodes.TileWorld, "You can not use entity.RemoveImmediately from within Tick().");
			}
		}
	}

	public TileTask StartTask(System.Collections.IEnumerator enumerator, EntityComponent source)
	{
		// The task first advances on the next Tick that is not paused.
		TileTask task = new TileTask(this, enumerator, source);
		tasks.Add(task);
		hasTasks = true;
		return task;
	}

	/// <summary>
	/// DO NOT USE FOR ITERATION - BAD FOR PERFORMANCE
	/// USE DIRECT TAG CONSTRUCTIONS LIKE TileMap. 
	/// </summary>
	public List<string> Tags
	{
		get
		{
			// Rebuilt only after one of the tag add or remove methods has marked it stale.
			if (!effectiveTagsValid)
				UpdateEffectiveTags();
			
			return _effectiveTags;
		}
	}
	
	private List<string> _addedTags;
	private List<string> _removedTags;
	private List<string> _effectiveTags;
	
	private bool effectiveTagsValid = false;

	public void AddEffectAddedTag(string tag)
	{
		if (_addedTags == null)
			_addedTags = new List<string>();
		// Duplicates are kept, and List.Remove drops one occurrence, so a tag added twice needs
		// two removals.
		_addedTags.Add(tag);
		effectiveTagsValid = false;
	}

	public void RemoveEffectAddedTag(string tag)
	{
		if (_addedTags != null)
		{
			_addedTags.Remove(tag);
			effectiveTagsValid = false;
		}
	}

	internal void AddEffectRemovedTag(string tag)
	{
		if (_removedTags == null)
			_removedTags = new List<string>();
		_removedTags.Add(tag);
		effectiveTagsValid = false;
	}

	internal void RemoveEffectRemovedTag(string tag)
	{
		if (_removedTags != null)
		{
			_removedTags.Remove(tag);
			effectiveTagsValid = false;
		}
	}

	public bool HasAnyOptionalTag(ICollection<string> optionaltags)
	{
		// A missing or empty requirement counts as satisfied.
		if (optionaltags == null || optionaltags.Count == 0)
			return true;

		List<string> effectiveTags = Tags;
		for (int i = effectiveTags.Count - 1; i >= 0; i--)
		{
			if (optionaltags.Contains(effectiveTags[i]))
				return true;
		}
		return false;
	}

	void UpdateEffectiveTags()
	{
		// Removed tags win: template tags {a,b}, added {c} and removed {b} give {a,c}. An added
		// tag that is also a template tag appears twice.
		if (_effectiveTags == null)
			_effectiveTags = new List<string>();
		else
			_effectiveTags.Clear();
		
		string[] tags = EntityTemplateCommonUtils.GetTags(Template);
		for (int i = 0; i < tags.Length; i++)
		{
			if (_removedTags == null || !_removedTags.Contains(tags[i]))
				_effectiveTags.Add(tags[i]);
		}

		if (_addedTags != null)
		{
			for (int i = 0; i < _addedTags.Count; i++)
			{
				if (_removedTags == null || !_removedTags.Contains(_addedTags[i]))
					_effectiveTags.Add(_addedTags[i]);
			}
		}

		effectiveTagsValid = true;
	}

	public override string ToString()
	{
		if (Position != null)
		{
			Vector3 pos = Position.Center;
			// Shows x,y to one decimal when z is zero, otherwise the full vector, plus the hash
			// code in hex.
			return string.Format("[{0}:{1} @ {2} 0x{3:X}]", 
				ConfigUtils.GetId(Template), 
				Id, 
				pos.z != 0 ? pos.ToString() : string.Format("{0},{1}", pos.x.ToString("0.0"), pos.y.ToString("0.0")),
				GetHashCode());
		}
		else
			return base.ToString();
	}

	public string DeterministicString()
	{
		// Unlike ToString, this omits the hash code and z and names only the target's template, so
		// the text depends on game state alone.
		string format = "[{0}:{1} @ {2} targeting {3}]";
		object[] objects = new object[4];
		objects[0] = ConfigUtils.GetId(Template);
		objects[1] = Id;
		objects[2] = Position != null ? string.Format("{0},{1}", Position.Center.x.ToString("0.0"), Position.Center.y.ToString("0.0")) : "positionless";
		objects[3] = TargetEntity == null ? "none" : ConfigUtils.GetId(TargetEntity.Template);
		return string.Format(format, objects);
	}
	
	public bool CanDodge()
	{
		return EntityTemplateCommonUtils.GetDodgeChance(Template) > 0;
	}

	public bool TryDodge(TileEntity projectile)
	{
		// Draws from the world's shared random source, so each call advances its sequence.
		return World.Random.Chance(EntityTemplateCommonUtils.GetDodgeChance(Template));
	}

	public void ReplaceStatus(EntityStatus status)
	{
		// Only the property changes; the Components list still holds, and ticks, the earlier
		// status component.
		Status = status;
	}

	public bool IsEnterring()
	{
		EntityEntrance entrance = FindComponent<EntityEntrance>();
		return entrance != null && entrance.IsEnterring();
	}

	public void SpawnedEntity(TileEntity spawn)
	{
		if (OnSpawnedEntity != null)
			OnSpawnedEntity(spawn);
	}

	public void PauseForComponent(EntityComponent comp)
	{
		// A component already on top stays put. One deeper in the stack moves to the top, so [A,B]
		// paused for A becomes [B,A].
		if (pausedForComponents == null)
			pausedForComponents = new List<EntityComponent>();
		bool contains = pausedForComponents.Contains(comp);
		if (contains && pausedForComponents[pausedForComponents.Count - 1] != comp)
		{
			pausedForComponents.Remove(comp);
			contains = false;
		}

		if (!contains)
		{
			pausedForComponents.Add(comp);
		}
	}

	public void UnpauseForComponent(EntityComponent comp)
	{
		if (pausedForComponents == null)
			pausedForComponents = new List<EntityComponent>();

		// Removes the component wherever it sits; if it was on top, the entry below becomes the
		// one that ticks.
		if (pausedForComponents.Contains(comp))
		{
			pausedForComponents.Remove(comp);
		}
	}

	public float GetViewTimeSinceFrame()
	{
		// App time since the world's last tick, scaled like Tick deltas, so a TickRate of 2
		// doubles it.
		float delta = Time.time - World.AppTimeAtTick;
		delta = delta * TickRate;
		return delta;
	}

    public AbilityTemplate[] GetAbilities()
    {
        // This lookup and the three below depend on the current VariantName.
        return EntityConfigUtils.GetAbilities(Template, VariantName);
    }

    public AbilityTemplate[] GetAbilitiesOnDestroy()
    {
        return EntityConfigUtils.GetAbilitiesOnDestroy(Template, VariantName);
    }

    public AbilityTemplate[] GetAbilitiesProjectileWithinProximity()
    {
        return EntityConfigUtils.GetAbilitiesProjectileWithinProximity(Template, VariantName);
    }

    public EffectTemplate[] GetPassiveEffects()
    {
        return EntityConfigUtils.GetPassiveEffects(Template, VariantName);
    }

    public int GetSingleDeterministicRandomNumberForView()
    {
        // The seed is Id plus a value from the owner's id string; without an owner or PlayerInfo,
        // the seed is just Id.
        int id = Id;
        if (Owner != null && Owner.PlayerInfo != null)
        {
            string clide = Owner.PlayerInfo.Clide;
            if (clide == null)
                clide = "OFFLINE";
            StringBuilder sb = new StringBuilder();
            int hexDigits = 0;
            foreach (char c in clide)
            {
                // Keeps hex digits only and stops after seven, so the parsed value fits in an int.
                // For example "a1-b2" gives "a1b2", which adds 0xA1B2 = 41394 to Id. If no digit
                // is found, TryParse fails and hexValue stays 0.
                if (c >= '0' && c <= '9' || (c >= 'A' && c <= 'F' || (c >= 'a' && c <= 'f')))
                {
                    sb.Append(c);
                    hexDigits++;
                    if (hexDigits > 6)
                        break;
                }

            }
            int hexValue = 0;
            int.TryParse(sb.ToString(), System.Globalization.NumberStyles.HexNumber, null, out hexValue);
            id += hexValue;
        }

        // The same seed always yields the same result, which falls between 0 and 49999.
        System.Random rand = new System.Random(id);
        return rand.Next(0, 50000);
    }

    public bool CanAvoidKnockback()
    {
        // A success starts the cooldown: with avoidKnockbackCooldown 2, the next success needs 2
        // scaled seconds of Tick.
        if (TemplateAsTroop != null)
        {
            TroopClass tc = TroopUtils.GetTroopClass(TemplateAsTroop);
            if (tc != null && tc.canAvoidKnockback)
            {
                if (knockbackCooldown <= 0)
                {
                    knockbackCooldown = tc.avoidKnockbackCooldown;
                    return true;
                }
            }
        }
        return false;
    }

    public bool IsWall()
    {
        // Computed once from the readonly Template, then answered from the cached state.
        if (isWall == BooleanOrDontCare.WHATEVS)
        {
            if (TemplateAsBuilding != null && EntityConfigUtils.IsWall(TemplateAsBuilding))
            {
                isWall = BooleanOrDontCare.TRUE;
            }
            else
            {
                isWall = BooleanOrDontCare.FALSE;
            }
        }

        return isWall == BooleanOrDontCare.TRUE;
    }

    public void TriggerAnimationEvent(string parameter)
    {
        if (OnAnimationEvent != null)
            OnAnimationEvent(parameter);
    }

    public float GetDistanceFromCastle()
    {
        // While no castle is found, the value stays -1 and is searched again on each call. Once
        // set, it is never recomputed, even if the entity moves.
        if (distFromCastle == -1 && World != null && World.Entities != null)
        {
            TileEntity castle = World.Entities.FindCastle();
            if (castle != null)
            {
                distFromCastle = (castle.CenterPosition - CenterPosition).magnitude;
            }
        }

        return distFromCastle;
    }
}
