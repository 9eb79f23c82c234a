using UnityEngine;

/// <summary>
/// Shows its object only for troops in the given states (locked, upgradeable, ...): the troop
/// screens hand it the troop's state.
/// </summary>
public class TroopStatusEnabler : MonoBehaviour
{
	/// <summary>
	/// Any of these states shows the object.
	/// </summary>
	[SerializeField] private TroopUtils.TroopState[] showInStates = new TroopUtils.TroopState[0];
	/// <summary>
	/// Shows the object for the states it is not given instead.
	/// </summary>
	[SerializeField] private bool invert;

	public void Setup(TroopUtils.TroopState state, bool updateVisibility)
	{
		bool show = false;
		foreach (TroopUtils.TroopState s in showInStates)
		{
			show |= TroopUtils.HasState(state, s);
		}
		if (updateVisibility)
		{
			gameObject.SetActive(show != invert);
		}
	}
}
