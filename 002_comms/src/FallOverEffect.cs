/*
 * Knocks the entity over along a force vector in three phases driven by Tick. First it falls: the
 * entity tilts toward a facing with a strong z component while sliding along the force, which
 * slows by retardationRate. Then it lies still for lieTime. Finally it rotates back to the force
 * direction for getUpTime and removes itself. It stays busy locked throughout. With a null
 * template the base countdown never expires, so ending the get-up phase is the only removal here.
 */
using com.torvinex.wolf.config;

using UnityEngine;

public class FallOverEffect : EntityEffect
{

    const float getUpTime = 0.2f;
    const float lieTime = 2f;
    const float retardationRate = 10f;
    const float fallRate = 12f;
    const float getUpRate = 10f;

    Vector3 knockForce;
    Vector3 knockForceNormal;

    bool doneFalling;
    float lieTimeSoFar = 0;
    float getUpTimeSoFar = 0;

    /// <summary>
    /// The first frame snaps facing to the force direction; later frames rotate gradually.
    /// </summary>
    bool firstUpdate = true;

    public FallOverEffect(Vector3 force) : base(null)
    {
        knockForce = force;
        knockForceNormal = knockForce.normalized;
    }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
        Status.AddBusyLocker(this);
    }

    public override void Tick(float deltaTime)
    {
        if (!doneFalling)
        {
            if (firstUpdate)
            {
                Entity.Position.FaceVector(knockForceNormal, false);
                firstUpdate = false;
            }
            else
            {
                // The target keeps the force's x and y but uses z of -5, and each frame turns at
                // most fallRate times the step.
                Entity.Position.FaceVector(Vector3.RotateTowards(Entity.Position.Facing,
                     new Vector3(knockForceNormal.x, knockForceNormal.y, -5),
                     deltaTime * fallRate, deltaTime), false);
            }
            Position.Translate(knockForce * deltaTime);

            var force = knockForce.magnitude;
            // Speed drops 10 per second: a force of magnitude 5 stops after 0.5 seconds, ending
            // the fall.
            force -= retardationRate * deltaTime;
            if (force > 0)
            {
                knockForce = knockForce.normalized * force;
            }
            else
            {
                doneFalling = true;
                knockForce = knockForce.normalized;
            }
        }
        else
        {
            // Lying lasts until lieTimeSoFar reaches 2 seconds, then getting up runs for 0.2
            // seconds.
            if (lieTimeSoFar < lieTime)
            {
                lieTimeSoFar += deltaTime;
            }
            else
            {
                if (getUpTimeSoFar < getUpTime)
                {
                    getUpTimeSoFar += deltaTime;
                    Entity.Position.FaceVector(Vector3.RotateTowards(Entity.Position.Facing,
                        knockForceNormal,
                        deltaTime * getUpRate, deltaTime), false);
                }
                else
                {
                    Remove();
                }
            }
        } 
    }

    public override void OnRemoved()
    {
        base.OnRemoved();
        Status.RemoveBusyLocker(this);
    }
}
