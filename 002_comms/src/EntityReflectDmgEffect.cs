/*
 * Sends a share of each received attack back to the attacker, as damage cast by this entity.
 * Attacks already marked Reflected are ignored, and the outgoing cast is flagged Reflected, so two
 * reflecting entities cannot bounce damage back and forth. The attack must pass the damage type
 * filter, come from a targetable enemy and be within range.
 */
using com.torvinex.wolf.config;

public class EntityReflectDmgEffect : EntityEffect
{
    ReflectDmgEffect template;
    public EntityReflectDmgEffect(EffectTemplate effectTemplate) : base(effectTemplate)
    {
        template = effectTemplate.reflectDmgEffect;
    }
    public override void ReceiveAttack(AttackData attackData)
    {
        base.ReceiveAttack(attackData);

        if (!attackData.Reflected && template != null && template.percentage != 0f)
        {
            // An empty damageTypes list accepts every type.
            if (template.damageTypes.Length == 0 || ArrayUtils.Contains(template.damageTypes, attackData.Type))
            {
                TileEntity attacker = attackData.Attacker;

                #region projectile exception
                // A projectile with a parent entity is replaced by that parent, so the damage goes
                // to the shooter.
                if (attacker != null && attacker.Template is ProjectileTemplate && attacker.ParentEntity != null)
                {
                    attacker = attacker.ParentEntity;
                }
                #endregion

                if (attacker != null && attacker.Targetable && Owner.IsEnemy(attacker))
                {
                    // A maxDistance of zero or below means unlimited range.
                    if (template.maxDistance <= 0f || Position.IsInRange(attacker, template.maxDistance))
                    {
                        float reflectAmount = attackData.Damage * template.percentage;

                        #region account for damage multiplier
                        // Example: 100 damage, percentage 0.2, damageMultiplier 2 gives 10
                        // reflected; a zero multiplier skips the division.
                        if (Entity != null && Entity.Template != null && Entity.Template.damageMultiplier != 0f)
                        {
                            reflectAmount /= Entity.Template.damageMultiplier;
                        }
                        #endregion

                        CastData castData = new CastData(Entity, attacker, attacker.CenterPosition);
                        castData.Reflected = true;
                        Caster.DoDamage(castData, reflectAmount, attackData.Type, 0f, true);
                        TileLogger.Log(this, () =>
                        {
                            return "Reflect " + reflectAmount + " dmg back to " + attacker;
                        });
                    }
                }
            }
        }
    }
}
