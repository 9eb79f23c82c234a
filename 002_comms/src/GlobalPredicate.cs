/*
 * Passes when a named field of the shared globals config, compared as trimmed lower-case text,
 * equals the required value. In tag mode it passes when the field contains the required value as
 * one whitespace-separated word.
 */
using System;
using System.Text.RegularExpressions;
using System.Reflection;

using com.torvinex.wolf.config;
using UnityEngine;
using JsonFx.Json;

internal class GlobalPredicate : Predicate<GlobalRequirement>
{
    public GlobalPredicate(GlobalRequirement requirement) : base(requirement) { }

    public override bool Evaluate(RequirementContext context)
    {
        Type globalsType = typeof(Globals);
        // An unknown field name fails the requirement.
        FieldInfo field = globalsType.GetField(template.globalName);
        
        if (field == null)
        {
            return false;
        }

        object value = field.GetValue(Config.Shared.globals);

        if (value != null)
        {
            string actual = value.ToString().Trim().ToLower();
            string required = (template.requiredValue ?? "").Trim().ToLower();

            // Tag mode: the required value must be one of the whitespace-separated words of the actual value.
            if (template.containsAsTag)
            {

                // Example: actual "Alpha  Beta" splits into alpha and beta, so required "BETA "
                // normalizes to beta and passes.
                if (Array.IndexOf(Regex.Split(actual, @"\s+"), required) == -1)
                {
                    return false;
                }
            }
            else
            {
                return (actual == required);
            }

            return true;
        }
        else
        {
            // A null field value passes only when no required value is set.
            return string.IsNullOrEmpty(template.requiredValue);
        }
    }
}
