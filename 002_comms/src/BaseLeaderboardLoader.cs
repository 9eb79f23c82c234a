/*
 * Abstract Unity component for leaderboard loaders: subclasses add items to a queue, clear them
 * and report whether loading finished, then signal the outcome through the Failed and Loaded
 * events.
 */
using System;
using System.Collections;
using UnityEngine;
using com.torvinex.wolf.config;

public abstract class BaseLeaderboardLoader : MonoBehaviour
{
    public BaseDialog Dialog;
    public LeaderboardType Type;

    public event Action Failed;
    public event Action Loaded;

    public abstract void AddItems(IList queue);
    public abstract void Clear();
    public abstract bool HasLoaded();

    /// <summary>
    /// Raising only after the null check means no subscriber is needed.
    /// </summary>
    protected void TriggerFailed()
    {
        if (Failed != null)
        {
            Failed();
        }
    }

    protected void TriggerLoaded()
    {
        if (Loaded != null)
        {
            Loaded();
        }
    }

    /// <summary>
    /// Defaults let subclasses opt out of the feature or into search.
    /// </summary>
    public virtual bool FeatureEnabled
    {
        get { return true; }
    }

    public virtual bool HasSearchFeature()
    {
        return false;
    }

    public virtual void OnSearchClicked()
    {
    }
}
