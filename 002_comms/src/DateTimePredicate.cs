/*
 * Passes while server time is inside a window of Unix timestamps: on or after startTime and, when
 * endTime is later than startTime, not past endTime. Messages show both bounds as local short
 * dates. Attaching starts a session coroutine that calls the cached recheck just after the start
 * time so listeners re-evaluate when the window opens, and detaching stops it and drops the cached
 * action.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using com.torvinex.wolf.config;


/// <summary>
/// Predicate for date time range.
/// 
/// </summary>
public class DateTimePredicate : Predicate<DateTimeRequirement>
{
    private System.Action recheckCached;
    private IEnumerator startedCoroutine;
    public DateTimePredicate(DateTimeRequirement requirement) : base(requirement)
    {
        this.startedCoroutine = null;
    }

    public override bool Evaluate(RequirementContext context)
    {
        var currentTime = (ulong)ServerTime.Instance.GetCurrentTimeLong();
        if (currentTime < template.startTime) return false; // not started
        // An endTime not later than startTime, such as 0, means no end; with start 100 and end
        // 200, time 99 fails, 100 through 200 pass and 201 fails.
        if (template.endTime > template.startTime && currentTime > template.endTime) return false; // has ended
        return true; // no range or is within range
    }

    public override string GetShortMessage(RequirementContext context)
    {
        var dic = new System.Collections.Generic.Dictionary<string, string>
        {
            {"start", CreateLocalAbsoluteDateString(template.startTime)},
            {"end", CreateLocalAbsoluteDateString(template.endTime)}
        };
        string message;
        if (template.endTime > template.startTime)
        {
            message = Lang.Tran("date-requirement-range", dic);
        }
        else
        {
            message = Lang.Tran("date-requirement-start", dic);
        }
        return message;
    }

    private string CreateLocalAbsoluteDateString(ulong timeStamp)
    {
        var dateTime = DateUtils.UnixTimeStampToDateTime((long)timeStamp);
        var serverTime = ServerTime.Instance.ServerToLocalTime(dateTime);
        // The "g" format gives short date and time in the current culture.
        return serverTime.ToString("g", CultureInfo.CurrentCulture);
    }

    public override void AttachUserRecheck(System.Action recheck)
    {
        this.recheckCached = recheck;
        var currentTime = (ulong)ServerTime.Instance.GetCurrentTimeLong();
        // A recheck is scheduled only before the start; reaching endTime schedules none.
        if (currentTime < template.startTime)
        {
            // Start 1000 and now 940 wait 61 seconds; the extra second lets Evaluate see a time at
            // or past startTime.
            float howLongUntilStart = (float)(template.startTime - currentTime + 1);
            startedCoroutine = DelayedRecheckCoroutine(howLongUntilStart);
            Session.Instance.StartCoroutine(startedCoroutine);
        }
    }

    public override void DetachUserRecheck(System.Action recheck)
    {
        if (startedCoroutine != null)
        {
            // Stops the same enumerator instance that was started.
            Session.Instance.StopCoroutine(startedCoroutine);
            startedCoroutine = null;
        }
        this.recheckCached = null;
    }

    IEnumerator DelayedRecheckCoroutine(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        recheckCached();
    }
}
