using System;

/**
 * Base class for all components that can be children of a TileWorld.
 * 
 * A TileWorldComponent is nested in a TileWorld, and has its methods called.
 */
public abstract class TileWorldComponent {
    #region/*--------PROPERTIES------------------------------------*/

    /**
     * The parent world of this component.
     * It's set upon adding the component to the TileWorld.
     */
    public TileWorld World { get; private set; }

    /**Quick reference to world.Tiles. */
    public TileMap Tiles { get { return World.Tiles; } }

    /**Quick reference to world.Setup. */
    public WorldSetup Setup { get { return World.Setup; } }

    /**Quick reference to world.Owners */
    public WorldEntityOwners Owners { get { return World.Owners; } }

    /**Quick reference to world.AbilitiesCaster */
    public AbilityCaster Caster { get { return World.AbilitiesCaster; } }

    /**Quick reference to world.EffectsCaster */
    public EffectsFactory EffectsCaster { get { return World.EffectsCaster; } }

    #endregion /*----------------------(PROPERTIES (END))-------------*/



    #region/*-----------ABSTRACT/MOSTLY------*/
    /**
     * Sets the parent world. A component can only be given a parent world once.
     */
    public virtual void SetWorld(TileWorld world) { 

        // Guard runs before assignment, so a second call throws and the first parent stays;
        // passing null on the first call leaves World unset and a later call can still succeed.
        if(World!=null) { 
            throw new Exception("Already has parent TileWorld.");
        }
        // Every shortcut property above reads through World, so using them before this line throws
        // a null reference.
        World = world;
    }
    /// <summary>
    /// Hook with an empty default; subclasses override only the events they need.
    /// </summary>
    public virtual void InitialEntitiesPopulated() { }
    /// <summary>
    /// Called with the world's step time; the base does nothing.
    /// </summary>
    public virtual void Tick(float deltaTime) { }

    /**When multiple disjoint worlds are involved, you want the most degenerative world
     * to be the primary world, the one that we view and trigger.
     */
    public virtual void OnPromotedToPrimaryWorld() { }
    /// <summary>
    /// Counterpart to promotion, for releasing whatever a component set up while its world was the
    /// one shown.
    /// </summary>
    public virtual void OnDemotedFromPrimaryWorld() { }
    #endregion/*--------------(ABSTRACT/MOSTLY (END))---------------------*/

}
