/// <summary>
/// The personal tournament stage just after it ended.
/// </summary>
public class PersonalTournamentPost : PersonalTournamentStage
{
}
