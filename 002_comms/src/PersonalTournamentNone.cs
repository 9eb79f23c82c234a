/// <summary>
/// The personal tournament when none is running.
/// </summary>
public class PersonalTournamentNone : PersonalTournamentStage
{
}
