using UnityEngine;

/// <summary>
/// A stat and how an upgrade changes it: name, value before, arrow, value after.
/// </summary>
public class StatUpgradeSymbol : MonoBehaviour, Symbolic
{
	[SymbolInternal]
	public UILabel InternalName;

	[SymbolInternal]
	public UILabel InternalBefore;

	[SymbolInternal]
	public UILabel InternalAfter;

	[SymbolInternal]
	public GameObject InternalArrow;

	public string StatName
	{
		set { PopulateUtil.Populate(InternalName, value); }
	}

	public string StatBeforeValue
	{
		set { PopulateUtil.Activate(InternalBefore, value); }
	}

	public string StatAfterValue
	{
		set { PopulateUtil.Activate(InternalAfter, value); }
	}

	public bool DisplayArrowSprite
	{
		set { GameObjectUtils.SetActiveIfExists(InternalArrow, value); }
	}
}
