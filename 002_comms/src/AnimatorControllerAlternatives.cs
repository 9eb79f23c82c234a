using UnityEngine;

/// <summary>
/// The animator controllers a troop model uses in each kind of world, and in the UI, each named by
/// its resource path; an empty name means the model keeps its own.
/// </summary>
public class AnimatorControllerAlternatives : MonoBehaviour
{
	public string BattleController;

	public string CanvasController;

	public string UIController;

	public RuntimeAnimatorController GetController(TroopSubViewComponent.AnimatorControllerType type)
	{
		switch (type)
		{
		case TroopSubViewComponent.AnimatorControllerType.Battle:
			return Load(BattleController);
		case TroopSubViewComponent.AnimatorControllerType.Canvas:
			return Load(CanvasController);
		default:
			return Load(UIController);
		}
	}

	private static RuntimeAnimatorController Load(string path)
	{
		return string.IsNullOrEmpty(path) ? null : Resources.Load<RuntimeAnimatorController>(path);
	}
}
