using System.Collections.Generic;

/**
 * This class is repsonsible for decolliding every entity assigned to it. An entity may only be assigned to one, since
 * they store collision data intrinsically.
 */
public class TileWorldEntityDecollider : TileWorldComponent {

    /**Entities that have recently collided. */
    private List<EntityPosition> collidables = new List<EntityPosition>(); 

    /**A set to inspect whether a collision has been processed already. */
    private HashSet<TileEntity> doneThisFrame = new HashSet<TileEntity>(); 

    public override void Tick(float deltaTime) {
        // Cleared each tick so pairs handled last tick are computed again.
        doneThisFrame.Clear();
        // Count is read once, so the loops below cover the entities present when the tick starts.
        int collidablesCount = collidables.Count;
        //For each entity, calculate its collision forces for this frame
        for (int i = 0; i < collidablesCount; i++) {
            // The flags are negated, so each entity passes which kinds of contact to skip.
            collidables[i].CalCollisionForces(
                !collidables[i].CollidesWithWalls, 
                !collidables[i].CollidesWithBuildings, 
                !collidables[i].CollidesWithTroops, 
                true, 
                doneThisFrame
            );
            // Added after its own pass, so later entities see it as done and can skip that pair.
            doneThisFrame.Add(collidables[i].Entity);
        }
        //Seperate to take in accord velocities of collisions from before
        for (int i = 0; i < collidablesCount; i++) { 
            // Forces are applied only after all are computed, so no entity moves before every pair
            // has been evaluated.
            collidables[i].ApplyCollisionForces(deltaTime);
        }
    }


    /**
     * Mark an entity as a potential collidable.
     */
    public void Add(EntityPosition entityPos) { 
        collidables.Add(entityPos);
    }

    /**
     * Stop treating an entity as a potential collidable.
     */
    public void Remove(EntityPosition entityPos) {
        // Removes the first matching entry only; an entity added twice stays listed once.
        collidables.Remove(entityPos);
    }
}
