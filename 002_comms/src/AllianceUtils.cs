/*
 * Resolves alliance role configurations from the shared Config and builds translation keys and
 * localised names for them. Role lookups that return null, and null or empty role ids, fall back
 * to the global default role, so the localisation helpers still produce a key. The extension
 * overloads that take an AllianceRole turn it into an id through GetRoleId, then reuse the
 * string-based helpers. Role ranking and visibility come from each role's changeRoles array and
 * from the alliance's member role limits.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static alliance auxiliary functions.
/// </summary>
public static class AllianceUtils
{
    /// <summary>
    /// Gets the role configuration by its Id.
    /// </summary>
    /// <returns>The role.</returns>
    /// <param name="roleId">Role identifier.</param>
    public static AllianceRole GetRole(string roleId)
    {
        // An id with no matching config resolves to the default role rather than null.
        return Config.Shared.GetAllianceRoleConfigById(roleId) ?? GetDefaultRole();
    }

    /// <summary>
    /// Gets the role identifier from the passed in configuration.
    /// </summary>
    /// <returns>The role identifier.</returns>
    /// <param name="role">Role.</param>
    public static string GetRoleId(AllianceRole role)
    {
        // A null role is replaced by the default role; the result is null only if the default role
        // itself is null.
        return (role == null ? GetDefaultRole() : role)?.id;
    }

    /// <summary>
    /// Gets the default role.
    /// </summary>
    /// <returns>The default role.</returns>
    public static AllianceRole GetDefaultRole()
    {
        return Config.Shared.globals.allianceDefaultRole;
    }

    /// <summary>
    /// Gets the creator role.
    /// </summary>
    /// <returns>The creator role.</returns>
    public static AllianceRole GetCreatorRole()
    {
        return Config.Shared.globals.allianceCreatorRole;
    }

    /// <summary>
    /// Gets the extra perks for a given profile and role. Currently always returns null.
    /// </summary>
    /// <returns>Always null.</returns>
    /// <param name="profile">Profile.</param>
    /// <param name="previousRole">Previous role.</param>
    public static List<PerkTemplate> GetPerksUnlocked(UserProfile profile, AllianceRole previousRole)
    {
        return null;
    }

    public static bool ShouldShowRole(AllianceRole role, Alliance alliance)
    {
        if (alliance != null)
        {
            // Inside an alliance, a role is shown when the alliance allows at least one member in
            // it, or when it is the default role even with no slots; with no alliance, every role
            // is shown.
            if (alliance.Members.GetMaxRoleCount(role) > 0 || GetDefaultRole() == role)
                {
                return true;
            }
            return false;
        }
        return true;
    }

    public static AllianceRole[] GetChangableRolesBy(AllianceRole roleConfig)
    {
        // A null role yields an empty array, so callers can read Length without a null check.
        return (roleConfig != null ? roleConfig.changeRoles : new AllianceRole[0]);
    }

    public static string GetLocalisedRolePlural(string role)
    {
        if (string.IsNullOrEmpty(role))
        {
            role = GetDefaultRole().id;
        }
        // Example: "Elder" looks up "alliance-role-elder" and falls back to "Elder" itself as the
        // second argument.
        return Lang.Tran("alliance-role-" + role.ToLower(), role.ToString());
    }

    private static string GetRoleSingularTranId(string role, bool female)
    {
        // Example: "Elder" with female true gives "alliance-role-elder-singular-female"; with
        // false it ends at "-singular".
        return "alliance-role-" + role.ToLower() + "-singular" + (female ? "-female" : string.Empty);
    }

    private static string GetRoleDescTranId(string roleId, bool female)
    {
        return "alliance-role-" + roleId.ToLower() + "-desc" + (female ? "-female" : string.Empty);
    }

    public static bool IsFemale(this WarPlayerProgressTO to)
    {
        // A null progress record counts as not female.
        return to != null && ConfigUtils.IsFemale(to.flag, to.clide);
    }

    public static string GetLocalisedRoleSingular(string role, bool female)
    {
        if (string.IsNullOrEmpty(role))
        {
            role = GetDefaultRole().id;
        }
        return Lang.Tran(GetRoleSingularTranId(role, female), role);
    }

    public static string GetLocalisedFromNumber(this AllianceRole role, uint count)
    {
        // A count of exactly 1 selects the singular, non-female form; 0, 2 and higher select the
        // plural.
        return count != 1 ? role.GetLocalisedRolePlural() : role.GetLocalisedRoleSingular(false);
    }

    public static string GetNameIdSingular(this AllianceRole role, bool female)
    {
        return GetRoleSingularTranId(role.id, female);
    }

    public static string GetNameIdPlural(this AllianceRole role)
    {
        return "alliance-role-" + role.id.ToLower();
    }

    public static string GetDescId(this AllianceRole role, bool female)
    {
        return GetRoleDescTranId(role.id, female);
    }

    public static string GetLocalisedRolePlural(this AllianceRole role)
    {
        return GetLocalisedRolePlural(GetRoleId(role));
    }

    public static string GetLocalisedRoleSingular(this AllianceRole role, bool female)
    {
        return GetLocalisedRoleSingular(GetRoleId(role), female);
    }

    public static string GetLocalisedRoleDesc(this AllianceRole role, bool female = false)
    {
        // Uses role.id directly, without the default-role substitution that the singular and
        // plural helpers apply.
        string roleId = role.id;
        return Lang.Tran(GetRoleDescTranId(roleId, female),null);
    }

    public static int GetRoleLevelDifference(string from, string to)
    {
        // Ids with no config look up to null, which GetChangableRolesBy then treats as an empty
        // array.
        return GetRoleLevelDifference(Config.Shared.GetAllianceRoleConfigById(from), Config.Shared.GetAllianceRoleConfigById(to));
    }

    public static int GetRoleLevelDifference(AllianceRole from, AllianceRole to)
    {
        AllianceRole[] fromPromotions = AllianceUtils.GetChangableRolesBy(from);
        AllianceRole[] toPromotions = AllianceUtils.GetChangableRolesBy(to);
        // Ranks roles by how many roles each may change. Example: if from can change 3 roles and
        // to can change 1, the result is -1. Equal counts give 0, and so do two unknown roles.
        if (fromPromotions.Length > toPromotions.Length)
        {
            return -1;
        }
        else if (fromPromotions.Length < toPromotions.Length)
        {
            return 1;
        }
        return 0;
    }

    public static bool AreAlliancesUnlocked()
    {
        var requirements = Config.Shared.uiConfig.allianceButtonRequirement;
        return Requirements.Eval(requirements);
    }

    public static Color GetBackgroundColour(Alliance alliance)
    {
        // Any missing link in the alliance, info, flag or background chain gives a transparent
        // colour.
        if (alliance == null || alliance.Info == null || alliance.Info.Flag == null || alliance.Info.Flag.background == null)
        {
            return Color.clear;
        }
        // The flag colour config is found by background_id, and its hex string is parsed into a
        // Unity Color.
        FlagColour colour = Config.Shared.GetFlagColourById(alliance.Info.Flag.background_id);
        return StringUtils.GetColorFromHexString(colour.colour);
    }
}
