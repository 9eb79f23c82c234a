/// <summary>
/// The dialog that asks before a battle is started.
/// </summary>
public class BattleConfirmDialog : BaseDialog
{
}
