/*
 * Passes only when the configured platform matches the running Unity player: iOS for IPhonePlayer,
 * Android for Android. Any other configured value fails, as does running in the editor or on any
 * other player.
 */
using com.torvinex.wolf.config;

/// <summary>
/// Predicate for checking which runtime platform it is on
/// </summary>
public class DevicePlatformPredicate : Predicate<DevicePlatformRequirement>
{
    public DevicePlatformPredicate(DevicePlatformRequirement requirement) : base(requirement) { }

    public override bool Evaluate(RequirementContext context)
    {
        switch (template.Platform)
        {
            case DevicePlatform.iOS:
                return UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer;
            case DevicePlatform.Android:
                return UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android;
            default:
                return false;
        }
    }
}
