using UnityEngine;

/// <summary>
/// What the squad screen shows in place of the troop footer while a locked squad is selected:
/// the squad is not open yet.
/// </summary>
public class SquadUnlockPanel : MonoBehaviour
{
	[SerializeField] private UILabel message;

	void OnEnable()
	{
		PopulateUtil.Populate(message, Lang.Tran("squad-locked", "Squad locked"));
	}
}
