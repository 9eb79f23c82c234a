using UnityEngine;

/// <summary>
/// The animator controllers a troop model uses in each kind of world, and in the UI.
/// </summary>
public class AnimatorControllerAlternatives : MonoBehaviour
{
	public RuntimeAnimatorController BattleController;

	public RuntimeAnimatorController CanvasController;

	public RuntimeAnimatorController UIController;

	public RuntimeAnimatorController GetController(TroopSubViewComponent.AnimatorControllerType type)
	{
		switch (type)
		{
		case TroopSubViewComponent.AnimatorControllerType.Battle:
			return BattleController;
		case TroopSubViewComponent.AnimatorControllerType.Canvas:
			return CanvasController;
		default:
			return UIController;
		}
	}
}
