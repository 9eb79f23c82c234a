/*
 * Moves the entity through a jump made of two straight legs. The first goes from its center to a
 * point halfway to the target, raised to z 2; the second goes down to the landing target. Each
 * frame moves at most 1.5 times walk speed. The collider is released and the entity busy locked
 * throughout. On arrival z is reset to 0 and the effect removes itself, since its null template
 * gives no timed expiry.
 */
using UnityEngine;



public class JumpingEffect : EntityEffect
{
    Vector3 landingTarget;
    Vector3 midPoint;
    bool reachedMidPoint;

    public JumpingEffect(Vector3 target) : base(null)
    {
        landingTarget = target;
    }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
        Status.AddBusyLocker(this);
        this.Position.ReleaseCollider();

        midPoint = Vector3.Lerp(CenterPosition, landingTarget, 0.5f);
        midPoint.z = 2;
    }

    public override void Tick(float deltaTime)
    {
        if (!reachedMidPoint)
        {
            // ClampMagnitude uses the remaining offset when it is shorter than the step, so the
            // leg never overshoots.
            Position.Translate(Vector3.ClampMagnitude(midPoint - Position.Center, Navigation.WalkSpeed * deltaTime * 1.5f));
            // Within 0.25 counts as arrived; the landing snap below then removes any leftover
            // height.
            if (Position.GetDistance(midPoint) <= 0.25f)
            {
                reachedMidPoint = true;
            }
        }
        else
        {
            Position.Translate(Vector3.ClampMagnitude(landingTarget - Position.Center, Navigation.WalkSpeed * deltaTime * 1.5f));
            if (Position.GetDistance(landingTarget) <= 0.25f)
            {
                Vector3 pos = Position.Center;
                pos.z = 0;
                Position.SetCenterPosition(pos);
                Remove();
            }
        }
    }

    public override void OnRemoved()
    {
        base.OnRemoved();
        this.Position.RetainCollider();
        Status.RemoveBusyLocker(this);
    }
}
