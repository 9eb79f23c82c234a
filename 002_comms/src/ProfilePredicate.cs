/*
 * Checks profile conditions: an optional registration-age window, then three tri-state flags for
 * having a valid name, a flag and an alliance membership. Template durations become TimeSpans and
 * are measured back from the server's current time. A short message and description are given only
 * when the alliance flag matters.
 */
using System;

using com.torvinex.wolf.config;
using UnityEngine;
using JsonFx.Json;

public class ProfilePredicate : Predicate<ProfileRequirement>
{
    public ProfilePredicate(ProfileRequirement requirement) : base(requirement) { }

    public override bool Evaluate(RequirementContext context)
    {
        PlayerProfile profile = context.Profile;

        // The window check uses the session profile's registration time, not context.Profile. It
        // is skipped entirely when no session profile exists.
        if (template.registered != null && Session.HasProfile)
        {
            DateTime registeredTime = DateUtils.UnixTimeStampToDateTime(Session.Instance.Profile.RegistrationTime);
            if (!IsSuccessRegistered(registeredTime))
            {
                return false;
            }
        }

        // A flag set to don't-care passes; all three checks must pass.
        return IsSuccess(template.hasName, PlayerInfo.IsNameValid(profile.Name)) &&
            IsSuccess(template.hasFlag, profile.Info.Flag != null) &&
            IsSuccess(template.hasAlliance, profile.AllianceMembership != null);
    }

    private TimeSpan DurationToTimespan(Duration duration)
    {
        switch (duration.type)
        {
            case DurationType.HOURS:
                return TimeSpan.FromHours((double)duration.amount);
            
            case DurationType.MILLIS:
                return TimeSpan.FromMilliseconds((double)duration.amount);

            case DurationType.MINUTES:
                return TimeSpan.FromMinutes((double)duration.amount);
            
            case DurationType.SECONDS:
                return TimeSpan.FromSeconds((double)duration.amount);

            // An unrecognized duration type becomes zero, so the window boundary is the current
            // time.
            default:
                return TimeSpan.Zero;
        }

    }

    private bool IsSuccessRegistered(DateTime registrationTime)
    {
        bool newerThanSuccess = true;
        bool olderThanSuccess = true;

        if (template.registered != null)
        {
            if (template.registered.newerThan != null)
            {
                TimeSpan newerThanWindow = DurationToTimespan(template.registered.newerThan);
                var windowStartTime = ServerTime.Instance.GetCurrentTime().Subtract(newerThanWindow);
                // Example: newerThan of 24 hours passes a player registered 10 hours ago and fails
                // one registered 30 hours ago.
                newerThanSuccess = (windowStartTime <= registrationTime);
            }

            if (template.registered.olderThan != null)
            {
                TimeSpan olderThanWindow = DurationToTimespan(template.registered.olderThan);
                var windowEndTime = ServerTime.Instance.GetCurrentTime().Subtract(olderThanWindow);
                // olderThan works the other way: with 24 hours, registration 30 hours ago passes
                // and 10 hours ago fails. With both set, the registration must fall between the
                // two bounds.
                olderThanSuccess = windowEndTime >= registrationTime;
            }
        }

        return newerThanSuccess && olderThanSuccess;
    }

    /// <summary>
    /// TRUE_ needs the client value to be true, FALSE_ needs it to be false, and any other value
    /// passes.
    /// </summary>
    private bool IsSuccess(BooleanOrDontCare v, bool client)
    {
        bool success = true;
        if (v == BooleanOrDontCare.TRUE_)
            return (client == success);
        if (v == BooleanOrDontCare.FALSE_)
            return (!client);
        return true;
    }

    private bool Matters(BooleanOrDontCare v)
    {
        return (v != BooleanOrDontCare.DONT_CARE);
    }

    public override string GetShortMessage(RequirementContext context)
    {
        if (Matters(template.hasAlliance))
            return Lang.Tran("alliance-required", "You need to be in an alliance.");
        // Null means this requirement gives no message.
        return null;
    }

    public override string GetDescription(RequirementContext context)
    {
        if (Matters(template.hasAlliance))
            return Lang.Tran("alliance-required-description", "Join an alliance");
        return null;
    }
}
