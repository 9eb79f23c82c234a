/*
 * A guard that sleeps until disturbed. On the first Tick it starts sleeping, either by casting
 * sleepingAbility or, without one, by busy locking itself. It wakes when attacked, or when a
 * once-per-second scan finds an enemy within a positive awakeRange. Waking casts awakingAbility,
 * and the effect removes itself on the following Tick.
 */
using com.torvinex.wolf.config;

using UnityEngine;


public class EntitySleepingGuardEffect : EntityEffect
{
   SleepingGuardEffect template;
   bool started;
   bool isawake;
   /// <summary>
   /// Seconds until the next enemy scan; reset to 1 after each scan.
   /// </summary>
   float scanDelay = 1;

   public EntitySleepingGuardEffect(EffectTemplate effectTemplate) : base(effectTemplate)
   {
      template = effectTemplate.sleepingGuardEffect;
   }

   public override void Tick(float deltaTime)
   {
      base.Tick(deltaTime);

      // started makes this run once, and an entity woken before its first Tick never starts
      // sleeping.
      if (!started && !isawake)
      {
         // start the sleeping
         started = true;
         if (template.sleepingAbility != null)
         {
            Abilities.CastCustomAbility(template.sleepingAbility, CastData.CreateSelfCast(Entity), null, null);
         }
         else
         {
            Status.AddBusyLocker(this);
         }
      }

      if (isawake)
      {
         // Removal waits for the Tick after waking rather than happening inside Wake.
         Remove();
      }
      else
      {
         if (template.awakeRange > 0)
         {
            scanDelay -= deltaTime;
            if (scanDelay <= 0)
            {
               scanDelay = 1;
               World.Tiles.ForEachEntityInRange(CenterPosition, 0, template.awakeRange, delegate(TileEntity entity, float distance)
               {
                  if (distance <= template.awakeRange && Owner.IsEnemy(entity))
                  {
                     Wake();
                     // Returning false stops the range iteration at the first enemy found.
                     return false;
                  }
                  return true;
               }, true, 0f);
            }
         }
      }
   }

   public override void ReceiveAttack(AttackData attackData)
   {
      base.ReceiveAttack(attackData);

      Wake();
   }

   void Wake()
   {
      // Guards against waking twice, so the lock is released and awakingAbility cast once.
      if (isawake)
         return;
      Status.RemoveBusyLocker(this);
      if (template.awakingAbility != null)
      {
         Debug.Log(template.awakingAbility.id);
         Abilities.CastCustomAbility(template.awakingAbility, CastData.CreateSelfCast(Entity), null, null);
      }

      isawake = true;
   }
}
