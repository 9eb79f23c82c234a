/*
 * Sets up a world for observing another player's village, with that player's profile as the
 * defender and a visit-mode troop controller attached. Exit returns to home or the last attack
 * unless a caller supplies ExitOverride, and CopyTo carries that override across to copied setups.
 */
using com.torvinex.wolf.config;
using System;

public class VisitWorldSetup : WorldSetup
{
	public Action ExitOverride;

	/// <summary>
	/// The profile is applied to the defender so the visited village shows its owner's data.
	/// </summary>
	public VisitWorldSetup(VillageLayout layout, PlayerProfile profile) : base(layout, null)
	{
		Factory = typeof(VisitEntityFactory);
		WorldSession = typeof(VisitWorldSession);
		Defender.SetProfile(profile);
	}

	public override WorldType GetWorldType()
	{
		return WorldType.VISIT;
	}

	public override void AttachWorldComponents(TileWorld world)
	{
		base.AttachWorldComponents(world);
		world.Add(new VisitModeTroopController());
	}

	public override void CopyTo(WorldSetup target)
	{
		base.CopyTo(target);
		if (target is VisitWorldSetup)
		{
			VisitWorldSetup visitWorldSetup = target as VisitWorldSetup;
			visitWorldSetup.ExitOverride = this.ExitOverride;
		}
	}

	public void Exit()
	{
		// Without an override, the default route goes back to home or the last attack.
		if (ExitOverride == null)
		{
			Session.Instance.Scenes.GoToHomeOrLastAttack();
		}
		else
		{
			ExitOverride();
		}
	}

	public override TroopSubViewComponent.AnimatorControllerType GetTroopsAnimatorControllerType()
	{
		return TroopSubViewComponent.AnimatorControllerType.Canvas;
	}

	public override string GetLoadingString()
	{
		return Lang.Tran("loading-world-visit", "Preparing for observation");
	}
}
