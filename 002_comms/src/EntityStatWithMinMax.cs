using com.torvinex.wolf.config;
using com.torvinex.wolf.session;
using com.torvinex.wolf.services;
using com.torvinex.wolf.waves;
using UnityEngine;


/// <summary>
/// A stat together with its lowest and highest values for the same entity.
/// </summary>
public class EntityStatWithMinMax
{
    public EntityStat current;
    public EntityStat min;
    public EntityStat max;
}
