/*
 * Gets the device's two-letter country code, maps it through LocaleKeyMap and asks
 * LiveConfigHandle whether that code is valid for the configured country states; the context is
 * ignored.
 */
using comms;
using com.torvinex.wolf.config;

/// <summary>
/// Predicate for checking if country valid
/// </summary>
public class CountryPredicate : Predicate<CountryRequirement>
{
    public CountryPredicate(CountryRequirement requirement) : base(requirement) { }

    public override bool Evaluate(RequirementContext context)
    {
        string countryCode = LocaleKeyMap.GetLocaleCode(SyncCommand.GetCountryCode2LetterIso3166());
        return LiveConfigHandle.CountryValid(countryCode, template.countryStates);
    }
}
