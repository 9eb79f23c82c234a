using UnityEngine;

/// <summary>
/// Shows what stands between the player and an action: while the requirement is not met, its
/// short message and the locked look of the action's button (still clickable, so the requirement
/// can explain itself). With recheck it follows changes the requirement watches for itself.
/// </summary>
public class RequirementSymbol : MonoBehaviour, Symbolic
{
	[SymbolInternal]
	public UILabel InternalMessage;

	[SymbolInternal]
	public GameObject InternalLocked;

	[SymbolInternal]
	public ButtonSymbol InternalButton;

	private BasePredicate predicate;
	private bool showMessage;
	private bool recheck;

	public void SetRequirements(BasePredicate predicate, bool showMessage, bool recheck)
	{
		ResetRequirements();
		this.predicate = predicate;
		this.showMessage = showMessage;
		this.recheck = recheck;
		if (predicate != null && recheck)
		{
			predicate.AttachUserRecheck(Refresh);
		}
		Refresh();
	}

	public void ResetRequirements()
	{
		if (predicate != null && recheck)
		{
			predicate.DetachUserRecheck(Refresh);
		}
		predicate = null;
		Refresh();
	}

	void OnDestroy()
	{
		ResetRequirements();
	}

	private void Refresh()
	{
		if (!this)
		{
			return;
		}
		bool met = predicate == null || Requirements.Eval(predicate).Passed;
		PopulateUtil.Activate(InternalMessage, met || !showMessage ? null : predicate.GetShortMessage(Requirements.CreateDefaultContext()));
		GameObjectUtils.SetActiveIfExists(InternalLocked, !met);
		ButtonSymbol button = InternalButton ? InternalButton : GetComponent<ButtonSymbol>();
		if (button)
		{
			button.SetState(met ? ButtonSymbol.ButtonState.Normal : ButtonSymbol.ButtonState.Disabled);
		}
	}
}
