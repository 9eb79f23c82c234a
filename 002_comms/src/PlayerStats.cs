/*
 * Holds the player's stats in a StatsMap, loads them from the PlayerTO and writes them back, and
 * raises PreStatChange before any value is set. Reads by PlayerStat return 0 for a null stat, and
 * sums cover seven days unless told otherwise.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class PlayerStats : PlayerComponent
{
    private StatsMap stats = new StatsMap();

    /// <summary>
    /// Raised before each SetStat, including those made through AddStat.
    /// </summary>
    public event Action PreStatChange;

    public override void PopulateFromTO(PlayerTO to)
    {
        if (to != null)
        {
            this.PopulateFromTO(to.stats);
        }
    }
    
    public void PopulateFromTO(StatTO[] to)
    {
        if (to != null)
        {
            this.stats.PopulateFromTO(to);
        }
    }

    public override void PopulateToTO(PlayerTO to)
    {
        // Cleared first so the transfer object holds only the current stats.
        ArrayUtils.ClearArray(ref to.stats);
        ArrayUtils.AddToArray(ref to.stats, this.stats.Stats());
    }

    public long GetStat(PlayerStat stat)
    {
        return (stat == null) ? 0L : this.GetStat(stat.id);
    }

    public long GetStatSum(PlayerStat stat)
    {
        return (stat == null) ? 0L : this.GetStatSum(stat.id);
    }

    public long GetStatSum(PlayerStat stat, int sumAcrossDays)
    {
        return (stat == null) ? 0L : this.GetStatSum(stat.id, sumAcrossDays);
    }

    public long GetStat(string statId)
    {
        this.ValidateStatId(statId);
        return this.stats.GetStat(statId);
    }

    public long GetStatSum(string statId)
    {
        this.ValidateStatId(statId);
        return this.stats.GetStatSum(statId, 7);
    }

    public long GetStatSum(string statId, int sumAcrossDays)
    {
        this.ValidateStatId(statId);
        return this.stats.GetStatSum(statId, sumAcrossDays);
    }

    /// <summary>
    /// Adds to the running total and also records the amount as a time increment, except for ids
    /// starting with "best". With a total of 4, AddStat(id, 2) stores 6 and records an increment of
    /// 2.
    /// </summary>
    public void AddStat(string statId, long value = 1L)
    {
        long total = this.GetStat(statId) + value;
        this.SetStat(statId, total);
        if (!statId.StartsWith("best"))
        {
            this.stats.IncrementTimeStat(statId, value);
        }
    }

    public void SetStat(string statId, long value)
    {
        if (this.PreStatChange != null)
        {
            this.PreStatChange();
        }
        this.ValidateStatId(statId);
        this.stats.SetStat(statId, value);
    }

    private void ValidateStatId(string statId)
    {
    }
}
