/*
 * Waits for timed stages from its template, then casts abilities from the entity onto itself.
 * Timings are sorted by minTime and taken one at a time as elapsed time passes them. A taken
 * timing fires, and the effect removes itself, once no target count is required or enough matching
 * enemies are in range. If the effect is removed before any timing was taken, the fallback
 * abilities are cast; if it is removed while a timing is pending and not stopped, that timing
 * fires.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class EntityTimedAbilityEffect : EntityEffect
{
    private float time;
    private float nextTimingTime;
    private bool stopped;

    private TimedAbilityEffect template;
    private List<TimedAbilityEffectTiming> timings;
    private TimedAbilityEffectTiming activeTiming;

    public EntityTimedAbilityEffect(EffectTemplate effectTemplate) : base(effectTemplate)
    {
        template = effectTemplate.timedAbilityEffect;
        // The list is a copy, so removing reached timings leaves the template array whole.
        // OnRemoved compares the two lengths.
        timings = new List<TimedAbilityEffectTiming>(template.timings);
        timings.Sort((t1, t2) => t1.minTime.CompareTo(t2.minTime));
    }

    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);
        time += deltaTime;

        // nextTimingTime only skips checks until the head timing is due. While a taken timing
        // still waits for targets, a later timing whose minTime has passed replaces it: with
        // timings at 2 and 5, the first becomes active at 2 and is replaced at 5 if it has not
        // fired.
        if (!stopped && time >= nextTimingTime)
        {
            if (timings.Count > 0)
            {
                TimedAbilityEffectTiming timing = timings[0];
                if (time >= timing.minTime)
                {
                    activeTiming = timing;
                    timings.RemoveAt(0);
                    TileLogger.Log(this, () => "ActiveTiming time = " + activeTiming.minTime);
                }
                else
                {
                    nextTimingTime = timing.minTime;
                }
            }
            else
            {
                // With no timings left, no more are taken, but a timing that is already active is
                // still checked each tick below.
                stopped = true;
            }
        }

        ProcessActiveTiming();
    }

    private void ProcessActiveTiming()
    {
        if (activeTiming == null) return;

        uint prefCountReq = activeTiming.targetableCount;
        string[] targetableFlags = activeTiming.targetableFlags;

        if (prefCountReq > 0 && targetableFlags.Length > 0)
        {
            int count = 0;
            // The callback returns false to end the scan as soon as the required count is reached.
            Tiles.ForEachEntityInRange(CenterPosition, 0, activeTiming.targetableRange, delegate(TileEntity target, float distance)
            {
                if (Owner.IsEnemy(target) && Abilities.MatchesTargetableTags(target, targetableFlags)) count++;
                return count < prefCountReq;
            });

            if (count >= prefCountReq)
            {
                TileLogger.Log(this, () => "TriggerTiming due to going above pref count, minTime=" + activeTiming.minTime);
                TriggerTiming();
                // Firing leaves activeTiming null and stopped set, so when OnRemoved runs it casts
                // nothing more.
                Effects.RemoveEffect(this);
            }
        }
        else
        {
            TileLogger.Log(this, () => "TriggerTiming due to no pref, minTime=" + activeTiming.minTime);
            TriggerTiming();
            Effects.RemoveEffect(this);
        }
    }

    private void TriggerTiming()
    {
        if (activeTiming != null)
        {
            TriggerAbilities(activeTiming.abilities);
            activeTiming = null;
            stopped = true;
        }
    }

    public override void OnRemoved()
    {
        base.OnRemoved();

        // activeTiming is null both before any timing is reached and after one has fired; the
        // fallback runs only in the first case, where no timing has been taken from the list.
        if (activeTiming == null && timings.Count == template.timings.Length)
        {
            // Didn't reach any timings - trigger the fallback
            TriggerAbilities(template.fallbackAbility);
        }
        else if (!stopped)
        {
            // Reached when a timing has been taken but not fired, so it fires now whatever its
            // target count.
            TileLogger.Log(this, () => "TriggerTiming due to death. time = " + activeTiming.minTime);
            TriggerTiming();
        }
    }

    private void TriggerAbilities(AbilityTemplate[] abilities)
    {
        // Every ability is cast as a self cast from this entity; an empty array casts nothing.
        if (abilities.Length == 0) return;
        CastData cast = CastData.CreateSelfCast(Entity);
        foreach (AbilityTemplate abilityTemplate in abilities)
        {
            Abilities.CastCustomAbilityImmediately(abilityTemplate, cast);
        }
    }
}
