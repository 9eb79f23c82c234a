using UnityEngine;

/// <summary>
/// Shows what stands between the player and an action: while the requirement is not met, its
/// short message and the locked look of the action's button, whose click then explains the
/// requirement (or offers what is missing) in place of the action. With recheck it follows changes
/// the requirement watches for itself.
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

	void Awake()
	{
		ButtonSymbol button = InternalButton ? InternalButton : GetComponent<ButtonSymbol>();
		if (button)
		{
			UIEventListener.Get(button.gameObject).onClick += Explain;
		}
	}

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

	private void Explain(GameObject go)
	{
		Requirements.EvalResult result = Requirements.Eval(predicate);
		if (!result.Passed)
		{
			result.Act(done => Refresh());
		}
		Refresh();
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
			button.Enabled = met;
		}
	}
}
