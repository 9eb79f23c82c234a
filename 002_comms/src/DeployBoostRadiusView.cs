/*
 * Shows the placement radius for a battle boost and tints it by whether targets are eligible
 * there. SetBoost must run first: it builds the shared cast data from the offensive owner, sizes
 * and skins the radius, and attaches an overlay. Later UpdatePosition calls snap the pointer to a
 * deployable tile and query targets through that cast data.
 */
using System.Collections.Generic;

using UnityEngine;

using com.torvinex.wolf.config;

public class DeployBoostRadiusView : DeployRadiusView
{
	public Sprite SmallSprite;
	public Sprite BigSprite;

	private CastData castData;
	private BattleBoost boost;

	public void SetBoost(BattleBoost battleBoost)
	{
		boost = battleBoost;
		TileEntity entity = TileWorld.Primary.OffensiveOwner.Entity;
		castData = new CastData(entity, entity, Vector3.zero);

		// The radius is never below 2. With an area range of 1 to 4, cmax becomes 4, which also
		// picks the big sprite because it is not below 3.
		float cmax = 2f;
		FloatRange cr = boost.ability.areaRange;
		if (cr != null)
		{
			cmax = Mathf.Max(cmax, Mathf.Max(cr.min, cr.max));
		}
		
		SetRange(cmax);

		if (cmax < 3f)
		{
			if (SmallSprite)
			{
				SetSprite(SmallSprite);
			}
		}
		else if (BigSprite)
		{
			SetSprite(BigSprite);
		}

		DeployOverlayUI overlay = GetOrCreateOverlay();
		if (overlay)
		{
			overlay.SetBoost(boost);
		}

		// Positions the view at once instead of waiting for the next frame.
		Update();
	}

	protected override void UpdatePosition(Vector3 wp, bool valid)
	{
		base.UpdatePosition(wp, valid);

		Vector3 worldPoint = wp;
		// The casts truncate toward zero, so a pointer at x 3.7 searches from tile 3.
		Vector2? deployPos = TileWorld.Primary.Inputs.GetDeployablePositionNear((int)worldPoint.x, (int)worldPoint.y, boost);

		var targets = deployPos.HasValue
			? FindEligibleTargets((int)Mathf.Round(deployPos.Value.x), (int) Mathf.Round(deployPos.Value.y))
			: new List<TileEntity>();
			
		// Valid only when a deployable tile exists and at least one target is eligible there.
		valid = valid && targets.Count > 0 && deployPos.HasValue;

		SetColor(!valid ? new Color(0.5f, 0.5f, 0.5f, 0.6f) : new Color(1f, 0.58f, 0f));
		SetHighlightEntities(targets);
	}

	private List<TileEntity> FindEligibleTargets(int x, int y)
	{
		// This changes the shared cast data, so each call overwrites the previous target position.
		castData.TargetPosition.x = x;
		castData.TargetPosition.y = y;
		return BattleBoostHelper.FindEligibleTargets(castData, boost);
	}

	private List<TileEntity> FindTargetableEntities()
	{
		List<TileEntity> result = new List<TileEntity>();
		TileWorld.Primary.Entities.ForEachEntity((TileEntity target) => {
			if (castData.Producer.Abilities.CanCastToTarget(target, boost.ability))
			{
				if (!result.Contains(target))
				{
					result.Add(target);
				}
			}
			return true;
		});

		return result;
	}

	public static DeployBoostRadiusView Create(BattleBoost boost)
	{
		GameObject prefab = ResourceLoader.Instance.LoadInto(WorldView.Current.transform, Config.WorldConfig.deploySpellRadius, Vector3.zero);
		DeployBoostRadiusView view = prefab ? prefab.GetComponent<DeployBoostRadiusView>() : null;
		if (view && boost != null)
		{
			view.SetBoost(boost);
		}
		return view;
	}
}
