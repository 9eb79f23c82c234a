/*
 * Hides a trap in battles and in GAME or LEVEL worlds. It switches off the building's active
 * sub-view and its selection until the entity starts casting an ability, then shows both again.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class TrapViewComponent : ViewComponent
{
	private BuildingViewComponent view;

	private EntitySelectableView selectableView;

	private void Start()
	{
		if (Entity == null || Entity.World == null)
		{
			return;
		}
		// A battle director alone is enough to hide the trap. Otherwise the world type decides.
		bool hidesTraps = Entity.World.BattleDirector != null;
		if (!hidesTraps)
		{
			WorldType worldType = Entity.World.Setup.GetWorldType();
			hidesTraps = (worldType == WorldType.GAME || worldType == WorldType.LEVEL);
		}
		if (Entity != null && Entity.Abilities != null && hidesTraps)
		{
			selectableView = GetComponent<EntitySelectableView>();
			view = GetComponent<BuildingViewComponent>();
			if (view != null && view.ActiveSubView != null)
			{
				view.ActiveSubView.gameObject.SetActive(false);
			}
			if (selectableView != null)
			{
				selectableView.enabled = false;
			}
			Entity.Abilities.OnStartCast += HandleOnStartCast;
		}
	}

	public override void OnRelease()
	{
		base.OnRelease();
		if (Entity != null && Entity.Abilities != null)
		{
			Entity.Abilities.OnStartCast -= HandleOnStartCast;
		}
	}

	/// <summary>
	/// Any ability cast reveals the trap. The handler stays subscribed, so later casts only
	/// re-enable what is already shown.
	/// </summary>
	private void HandleOnStartCast(AbilityTemplate ability, CastData castData)
	{
		if (selectableView != null)
		{
			selectableView.enabled = true;
		}
		if (view != null && view.ActiveSubView != null)
		{
			view.ActiveSubView.gameObject.SetActive(true);
		}
	}
}
