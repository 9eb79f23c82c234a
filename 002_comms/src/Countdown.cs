/*
 * Shows the time left until a server-time target on a UILabel and raises events. SetTargetTime
 * records the target and marks it finished immediately if it has already passed. Each Update
 * measures against ServerTime and fires OnFinished once when zero is reached. It rewrites the
 * label only when the whole-second remainder changes, then fires TimeChanged. Remainders of a year
 * or more hide the object.
 */
using System;
using System.Linq;
using UnityEngine;

public class Countdown : MonoBehaviour, Symbolic
{
    [SerializeField]
    private UILabel countdownLabel;
    [SerializeField]
    protected string formatTran;
    [SerializeField]
    private bool fullTime;
    public DateTime TargetServerTime { get; private set; }
    public bool wasFinished;

    public bool IsFinished
    {
        get { return wasFinished; }
    }
    public TimeSpan TimeRemaining { get; private set; }

    public Action OnFinished;
    public Action TimeChanged;

    /// <summary>
    /// Label lookup falls back to this object, then to the first child label, including inactive
    /// children.
    /// </summary>
    void Awake()
    {
        if (countdownLabel == null)
        {
            countdownLabel = GetComponent<UILabel>();
            if (countdownLabel == null)
                countdownLabel = GetComponentsInChildren<UILabel>(true).FirstOrDefault();
        }
    }

    public void SetTargetTime(DateTime serverTime)
    {
        TargetServerTime = serverTime;
        DateTime now = ServerTime.Instance.GetCurrentTime();
        // A target already in the past starts out finished, so OnFinished never fires for it.
        wasFinished = now >= serverTime;
    }

    private TimeSpan lastRoundedRemaining;

    void Update()
    {
        DateTime now = ServerTime.Instance.GetCurrentTime();
        TimeRemaining = TargetServerTime - now;
        
        // trigger the finished event
        if (!wasFinished && TimeRemaining <= TimeSpan.Zero)
        {
            wasFinished = true;
            if (OnFinished != null)
            {
                OnFinished();
            }
        }

        // only update the string when the different in time is noticeable
        // didn't just let HOTWeen update it becasue it is not using real time
        TimeSpan rounded = new TimeSpan(TimeRemaining.Ticks - (TimeRemaining.Ticks % TimeSpan.TicksPerSecond));
        // Deactivating the GameObject also stops further Update calls until something re-enables
        // it.
        if (rounded.Days >= 365)
        {
            gameObject.SetActive(false);
        }
        else if (rounded != lastRoundedRemaining)
        {
            String remainingStr;
            if (fullTime)
            {
                remainingStr = DateUtils.CreateFullTimeSpanString(TimeRemaining);
            }
            else
            {
                remainingStr = DateUtils.CreateFriendlyTimeSpanString(TimeRemaining);
            }
            BuildFormatTran(ref remainingStr);
            countdownLabel.text = remainingStr;

            if (TimeChanged != null)
            {
                TimeChanged();
            }
            lastRoundedRemaining = rounded;
        }

        
    }

    public void OverrideLabel(String text)
    {
        if (countdownLabel != null)
        {
            countdownLabel.text = text;
        }

    }

    public void SetFormatTran(string newFormat)
    {
        formatTran = newFormat;
    }

    protected virtual void BuildFormatTran (ref string dateStr)
    {
        if (!string.IsNullOrEmpty(formatTran))
        {
            // Wraps the time text in a translated format, with "Time" as the placeholder it
            // replaces.
            dateStr = Lang.Tran(formatTran, "Time", dateStr);
        }
    }

}
