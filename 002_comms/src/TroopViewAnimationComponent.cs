using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The part of a troop's look that is not its sub views' own: the attack animation when a cast
/// starts, and the cast overlay spawned apart from the model at its effect node, which lets
/// itself go after a while.
/// </summary>
public class TroopViewAnimationComponent : MonoBehaviour
{
	public const string PARAM_ATTACK = "Attack";

	/// <summary>
	/// Seconds a cast overlay lives after it is spawned.
	/// </summary>
	public float OverlaySeconds = 1.5f;

	private TileEntity entity;
	private TroopViewComponent view;

	public void OnInit(TileEntity entity, TroopViewComponent view)
	{
		OnRelease();
		this.entity = entity;
		this.view = view;
		if (entity != null && entity.Abilities != null)
		{
			entity.Abilities.OnStartCast += HandleStartCast;
		}
	}

	public void OnRelease()
	{
		if (entity != null && entity.Abilities != null)
		{
			entity.Abilities.OnStartCast -= HandleStartCast;
		}
		entity = null;
	}

	void HandleStartCast(AbilityTemplate ability, CastData castData)
	{
		if (view == null || ability == null)
		{
			return;
		}
		view.SetAnimationTrigger(PARAM_ATTACK);

		if (ability.castOverlay == null || !GameFeatures.Instance.Display_BattleEffects)
		{
			return;
		}
		Transform at = transform;
		TroopSubViewComponent subView = view.activeSubView;
		if (subView != null && subView.VFXNodeHolder != null)
		{
			GameObject node = VFXUtils.GetNodeOfType(subView.VFXNodeHolder.FxNodes, ability.vfxNode);
			if (node != null)
			{
				at = node.transform;
			}
		}
		Model overlay = EntityModelFactory.Instance.GetModelForAsset(ability.castOverlay, at.position, true);
		if (overlay == null)
		{
			return;
		}
		overlay.transform.rotation = at.rotation;
		VFXAutoReleaser releaser = overlay.GetComponent<VFXAutoReleaser>();
		if (!releaser)
		{
			releaser = overlay.gameObject.AddComponent<VFXAutoReleaser>();
		}
		releaser.DestroyInSecs = Time.time + OverlaySeconds;
	}

	void OnDestroy()
	{
		OnRelease();
	}
}
