/*
 * Pairs an entity stat's current value with its minimum and maximum.
 */
using com.torvinex.wolf.config;
using UnityEngine;


public class EntityStatWithMinMax
{
    public EntityStat current;
    public EntityStat min;
    public EntityStat max;
}
