/*
 * Holds the string keys for entity stats and builds a template's default stat list: health first,
 * then heal rate, damage per second, range and walk speed.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;

public static class EntityStatNames
{
    public const string HEALTH_PREFIX = "stat-health-";
    public const string WALK_SPEED = "stat-speed";
    public const string CAST_SPEED = "stats-att-speed";
    public const string DPS = "stats-att-dps";
    public const string DAMAGE = "stats-cat-damage";
    public const string DAMAGE_SINGLE = "stats-att-dmg";
    public const string DAMAGE_SPLASH = "stats-att-splashdmg";
    public const string RANGE = "stats-att-range";
    public const string HEALING = "stats-att-heal";
    public const string HEAL_PER_SEC = "stats-att-healpersec";
    public const string DURATION = "stat-duration";

    public static List<string> GetDefaultStats(EntityTemplate template)
    {
        var stats = new List<string>();
        // The health key comes from the template's runtime type name, minus "Template" and
        // lower-cased: a type named CastleTemplate gives "stat-health-castle".
        stats.Add(HEALTH_PREFIX + template.GetType().Name.Replace("Template", string.Empty).ToLower());
        stats.Add(HEAL_PER_SEC);
        stats.Add(DPS);
        stats.Add(RANGE);
        stats.Add(WALK_SPEED);

        return stats;
    }
}
