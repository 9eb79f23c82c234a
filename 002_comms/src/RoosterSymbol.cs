using UnityEngine;

/// <summary>
/// A badge with an unread count: the formula gives the count, the badge hides at zero. It counts on
/// enable and Refresh, or every frame when RefreshEveryFrame is set.
/// </summary>
public class RoosterSymbol : MonoBehaviour, Symbolic
{
	[SymbolInternal]
	public UILabel InternalCount;

	[SymbolInternal]
	public GameObject InternalBadge;

	public bool RefreshEveryFrame;

	private RoosterDelegate formula;

	public void SetRoosterFormula(RoosterDelegate formula)
	{
		this.formula = formula;
		Refresh();
	}

	void OnEnable()
	{
		Refresh();
	}

	void Update()
	{
		if (RefreshEveryFrame)
		{
			Refresh();
		}
	}

	public void Refresh()
	{
		int count = formula == null ? 0 : formula();
		if (InternalBadge)
		{
			InternalBadge.SetActive(count > 0);
		}
		if (InternalCount)
		{
			InternalCount.text = count > 0 ? count.ToString() : string.Empty;
		}
	}
}
