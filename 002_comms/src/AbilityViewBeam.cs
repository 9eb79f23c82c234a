/*
 * Drives one beam effect per caster for a cast ability, from the caster's effect node or spawn
 * point to its target. HandleAbilityCasted picks the model and start node and arms a countdown.
 * Update re-aims the beam each frame until the countdown runs out, then hides it. Cancelling hides
 * the beam without releasing the model, and only DestroyBeam releases it.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class AbilityViewBeam
{
	private CastData castData;

	private AbilityTemplate ability;

	private TorviNexBeamEffect beam;

	private Model beamModel;

	/// <summary>
	/// Seconds left before Update hides the beam. Update keeps re-aiming while this is zero or
	/// above.
	/// </summary>
	private float killCountdown;

	private TileWorld theWorld;

	private GameObject trackedVfxNode;

	public void HandleAbilityCasted(BeamTemplate beamTemplate, CastData cast, AbilityTemplate abilityTemplate, TileWorld world)
	{
		castData = cast;
		theWorld = world;
		if (beamTemplate != null)
		{
			// A recast of the same template reuses the live beam: it restarts the countdown and
			// shows the beam again instead of building a new model.
			if (ability == abilityTemplate)
			{
				killCountdown = beamTemplate.persistTime;
				if (beam != null)
				{
					beam.gameObject.SetActive(value: true);
				}
			}
			else
			{
				if (beam != null)
				{
					beamModel.Release();
					beam = null;
					beamModel = null;
				}
				if (beamTemplate.beamAsset != null)
				{
					beamModel = EntityModelFactory.Instance.GetModelForAsset(beamTemplate.beamAsset);
					if (beamModel != null)
					{
						// Resets the pooled model's transform; the beam's ends are set through
						// SetStartPos and SetEndPos instead.
						beamModel.transform.position = Vector3.zero;
						beamModel.transform.rotation = Quaternion.Euler(Vector3.zero);
						beam = beamModel.GetComponentInChildren<TorviNexBeamEffect>();
						if (beam == null)
						{
							beamModel.Release();
						}
						ICollection<GameObject> collection = null;
						VFXNodeHolder vFXNodeHolder = null;
						// Looks for an effect node holder on the caster's view, trying the active
						// troop sub-view first and then the active building sub-view.
						if (cast != null && cast.Producer != null && WorldView.Current != null)
						{
							EntityView entityView = WorldView.Current.FindView(cast.Producer);
							if (entityView != null)
							{
								TroopViewComponent troopViewComponent = entityView.FindViewComponent<TroopViewComponent>();
								if (troopViewComponent != null && troopViewComponent.activeSubView != null)
								{
									vFXNodeHolder = troopViewComponent.activeSubView.VFXNodeHolder;
								}
								else
								{
									BuildingViewComponent buildingViewComponent = entityView.FindViewComponent<BuildingViewComponent>();
									if (buildingViewComponent != null && buildingViewComponent.ActiveSubView != null)
									{
										vFXNodeHolder = buildingViewComponent.ActiveSubView.VFXNodeHolder;
									}
								}
							}
						}
						if (vFXNodeHolder != null)
						{
							collection = vFXNodeHolder.FxNodes;
						}
						// Uses ATTACK when the template gives no node type, i.e. the enum's zero
						// value.
						VFXNodeType vFXNodeType = VFXNodeType.ATTACK;
						if (abilityTemplate != null && abilityTemplate.vfxNode != 0)
						{
							vFXNodeType = abilityTemplate.vfxNode;
						}
						if (collection != null)
						{
							GameObject nodeOfType = VFXUtils.GetNodeOfType(collection, vFXNodeType);
							if (nodeOfType != null)
							{
								trackedVfxNode = nodeOfType;
							}
						}
					}
					if (beam != null)
					{
						killCountdown = beamTemplate.persistTime;
						// This runs before ability is reassigned below, so it sees the previous
						// cast's template. On a first cast ability is null, so the method returns
						// and Update places the beam.
						UpdateBeamPosition();
					}
				}
			}
			ability = abilityTemplate;
		}
		else if (beam != null)
		{
			beam.gameObject.SetActive(value: false);
		}
	}

	private void UpdateBeamPosition()
	{
		// Every reference is needed here, and the method silently does nothing if any is missing.
		if (beam != null && castData != null && ability != null && theWorld != null)
		{
			if (trackedVfxNode != null)
			{
				beam.SetStartPos(trackedVfxNode.transform.position);
			}
			else
			{
				// With no tracked node, the start is the ability's model spawn point in view
				// space. Its height is replaced with the projectile height plus the caster's
				// flight height.
				WorldPosition model = AbilityCaster.GenerateSpawnPosition(castData, ability, theWorld);
				Vector3 v = TileViewUtils.ModelToView(model);
				v.y = ability.projectileHeight + castData.Producer.Position.FlightHeight;
				beam.SetStartPos(v);
			}
			// Ends at the cast's target position unless there is a target entity. In that case it
			// aims at the entity's centre, raised by that template's projectile target height.
			Vector3 endPos = castData.TargetPosition;
			if (castData.Target != null)
			{
				endPos = TileViewUtils.ModelToView(castData.Target.CenterPosition);
				if (castData.Target.Template != null)
				{
					endPos.y += EntityTemplateCommonUtils.GetProjectileTargetHeight(castData.Target.Template);
				}
			}
			beam.SetEndPos(endPos);
		}
	}

	public void HandleAbilityCancelled(BeamTemplate beamTemplate)
	{
		if (beam != null)
		{
			beam.gameObject.SetActive(value: false);
		}
	}

	public void Update()
	{
		// Example: with persistTime 2 the beam is re-aimed every frame for about two seconds. On
		// the frame the countdown reaches zero or below, the beam is hidden. Once the countdown is
		// negative, updates stop.
		if (killCountdown >= 0f)
		{
			UpdateBeamPosition();
			killCountdown -= Time.deltaTime;
			if (killCountdown <= 0f && beam != null)
			{
				beam.gameObject.SetActive(value: false);
			}
		}
	}

	public void DestroyBeam()
	{
		if (beam != null)
		{
			beamModel.Release();
			beam = null;
			beamModel = null;
		}
	}
}
