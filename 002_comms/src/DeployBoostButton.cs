using UnityEngine;

using com.torvinex.wolf.config;

/// <summary>
/// Deploy button for the battle boost chosen before the battle; one boost may be cast per battle,
/// tracked by the world's attacker state. Before the battle starts a click opens the boost
/// selector (the deployer swaps OnClick), once it runs a click selects the boost for casting.
/// </summary>
public class DeployBoostButton : BattleDeployButton, Symbolic
{
	public UIScalingSprite BoostSprite;
	public UILabel BoostNameLabel;
	public GameObject BoostSelectedObject;

	private WorldAttackerState attackerState;

	public BattleBoost Boost { get; private set; }

	/// <summary>
	/// A boost is shown, and it has not been cast yet.
	/// </summary>
	public bool HasBoost
	{
		get { return Boost != null && !HaveSpent; }
	}

	public void SetBoost(TileWorld world, BattleBoost boost)
	{
		Boost = boost;
		attackerState = world.AttackerState;
		if (boost == null)
		{
			return;
		}

		SetText(Lang.Tran(boost.name, boost.name), 0);
		SetText(Lang.Tran(boost.description, boost.description), 1);
		if (BoostNameLabel != null)
		{
			BoostNameLabel.text = Lang.Tran(boost.name, boost.name);
		}
		if (Highlight)
		{
			Highlight.SetHighlightKey("boost-deploy");
		}
		if (BoostSprite != null && boost.uiImage != null && boost.uiImage.sprite != null)
		{
			ResourceLoader.Instance.LoadInto(BoostSprite, boost.uiImage.sprite, false);
		}

		if (!attackerState.CanSpendBoost())
		{
			Spend();
		}
	}

	public override void SetSelection(bool selected)
	{
		base.SetSelection(selected && CanDeploy());
		GameObjectUtils.SetActiveIfExists(BoostSelectedObject, Selected);
	}

	public override bool CanDeploy()
	{
		return Boost != null && !HaveSpent && attackerState != null && attackerState.CanSpendBoost();
	}

	public override bool TryDeploy(Vector2 tile, bool withVisualisation)
	{
		if (!CanDeploy())
		{
			return false;
		}

		TileWorld world = TileWorld.Primary;
		attackerState = world.AttackerState;
		Vector2? pos = world.Inputs.GetDeployablePositionNear((int)tile.x, (int)tile.y, Boost);
		if (!pos.HasValue || !attackerState.CanSpendBoost())
		{
			return false;
		}

		// Spent before the input is queued, so a second tap in the same frame is refused.
		Spend();
		// The player's own boost is used up when the battle is saved.
		world.InputProvider.AddBoostDeploy((int)pos.Value.x, (int)pos.Value.y, Boost);
		return true;
	}

	void Spend()
	{
		HaveSpent = true;
		Selected = false;
		GameObjectUtils.SetActiveIfExists(BoostSelectedObject, false);
		if (Button != null)
		{
			Button.Disable();
		}
	}
}
