/// <summary>
/// The personal tournament's running stage.
/// </summary>
public class PersonalTournamentInProgress : PersonalTournamentStage
{
}
