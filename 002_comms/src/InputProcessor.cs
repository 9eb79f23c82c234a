/*
 * Applies player inputs to the tile world one at a time. Process first raises OnPreProcess, then
 * sends the input by type to camera tracking, troop, boost or combiner deployment, technique use,
 * or battle end. Each deploy path writes a line to the world session log. It then looks up the
 * template or unit and spends it from the attacker's stock before creating or triggering anything.
 * When the lookup or spend fails, it logs an error or warning instead. Camera inputs are ignored
 * unless TrackCamera is set.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;
public class InputProcessor : TileWorldComponent
{
	public event Action<PlayerInputTO> OnPreProcess;

	public bool TrackCamera
	{
		get;
		set;
	}

	public void Process(PlayerInputTO input)
	{
		// Copying the event to a local before the null test means a handler that unsubscribes
		// between the test and the call cannot cause a null invocation.
		Action<PlayerInputTO> onPreProcess = this.OnPreProcess;
		if (onPreProcess != null)
		{
			onPreProcess(input);
		}
		switch (input.type)
		{
		case PlayerInputTO.Type.TRACK_CAMERA:
			this.ProcessCamera(input.camera);
			break;
		case PlayerInputTO.Type.DEPLOY_TROOP:
			this.DeployTroop(input.deployTroop);
			break;
		case PlayerInputTO.Type.DEPLOY_BATTLE_BOOST:
			this.DeployBoost(input.deployBoost);
			break;
		case PlayerInputTO.Type.DEPLOY_COMBINER_TROOP:
			this.DeployCombiner(input.deployCombiner);
			break;
		case PlayerInputTO.Type.USE_UNIT_TECHNIQUE:
			this.DeployTechnique(input.unitTechnique);
			break;
		case PlayerInputTO.Type.USE_COMBINER_TECHNIQUE:
			this.DeployTechnique(input.combinerTechnique);
			break;
		case PlayerInputTO.Type.BATTLE_ENDED:
		{
			// Battle end logs the destruction percent before notifying the director. Without a
			// BattleDirector the input has no effect.
			BattleDirector battleDirector = base.World.FindComponent<BattleDirector>();
			if (battleDirector != null)
			{
				base.World.WorldSession.RecordLog("END d:{0}", new object[]
				{
					battleDirector.GetDestructionDonePercent()
				});
				battleDirector.OnEndedInput();
			}
			break;
		}
		}
	}

	/// <summary>
	/// A combiner technique takes the same path as a unit technique, with the combiner level
	/// template id used as the unit id.
	/// </summary>
	private void DeployTechnique(PlayerInputCombinerTechniqueTO unitTechnique)
	{
		this.DeployTechnique(unitTechnique.combinerLevelTemplateId, unitTechnique.techniqueId, unitTechnique.x, unitTechnique.y);
	}

	private void DeployTechnique(PlayerInputUnitTechniqueTO unitTechnique)
	{
		this.DeployTechnique(unitTechnique.troopId, unitTechnique.techniqueId, unitTechnique.x, unitTechnique.y);
	}

	private void DeployTechnique(string unitId, string techId, float x, float y)
	{
		base.World.WorldSession.RecordLog("TT:{0} {1} {2},{3}", new object[]
		{
			unitId,
			techId,
			x.ToString("0.00"),
			y.ToString("0.00")
		});
		TileEntity offensiveUnitById = base.World.GetOffensiveUnitById(unitId);
		if (offensiveUnitById != null && offensiveUnitById.Technique != null)
		{
			if (!offensiveUnitById.Technique.SetCurrentTechnique(techId))
			{
				Logger.ErrorCh("tileworld", ErrorCodes.TileWorld, new object[]
				{
					"Technique " + techId + " for troop id: " + unitId + " is not valid."
				});
			}
			TechniqueTemplate techniqueTemplate = offensiveUnitById.Technique.GetTechniqueTemplate();
			if (techniqueTemplate != null && techniqueTemplate.dummyTarget != null)
			{
				// A technique with a dummy target spawns that target for the defensive owner at
				// the input point. This happens before mana is spent and the technique starts.
				base.World.Factory.Add(techniqueTemplate.dummyTarget, base.World.DefensiveOwner, -1, x, y, 0f);
			}
			base.World.AttackerState.SpendMana(offensiveUnitById.Technique.GetManaCost());
			offensiveUnitById.Technique.StartTechnique(x, y);
		}
	}

	private void ProcessCamera(PlayerInputCameraTO camera)
	{
		if (this.TrackCamera && camera != null && camera.tickCount != 0u)
		{
			// The pan lasts as long as the ticks the input covers: 3 ticks at 0.1 s each give 0.3
			// s. A single tick gives 0, which moves the camera without a pan.
			float duration = base.World.TickDeltaTime * camera.tickCount;
			if (camera.tickCount == 1u)
			{
				duration = 0f;
			}
			WorldView.Current.Camera.SoftPanToPosition(camera.x, camera.y, duration, null);
			WorldView.Current.Camera.AnimateCameraHeight(camera.fov, duration, null);
		}
	}

	private void DeployTroop(PlayerInputDeployTroopTO deployTroop)
	{
		if (deployTroop == null)
		{
			return;
		}
		base.World.WorldSession.RecordLog("TROOP {0}", new object[]
		{
			deployTroop.troopId
		});
		TroopTemplate deployableTroop = base.World.AttackerState.GetDeployableTroop(deployTroop.troopId);
		if (deployableTroop != null)
		{
			// A failed spend is reported as a repeat deployment of the same troop.
			if (base.World.AttackerState.SpendTroop(deployableTroop))
			{
				TileEntity unitEntity = base.World.Factory.Create(deployableTroop, base.World.OffensiveOwner, base.World.Factory.GenerateId(), null);
                LandingPadTemplate lp;
				// The unit is placed at a shuttle landing position worked out from the input
				// point. It is turned to face that point and added to the world. If it has an
				// EntityEntrance, that entrance is then started toward the point.
				Vector3 landingPosition = TileWorldUtils.CalculateLandingPositionForShuttle(deployTroop.x, deployTroop.y, base.World, out lp);
				unitEntity.Position.SetCenterPosition(landingPosition);
				unitEntity.Position.FaceVector(new Vector3(deployTroop.x, deployTroop.y, 0f) - landingPosition, false);
				base.World.Entities.Add(unitEntity);
				EntityTechnique technique = unitEntity.Technique;
				if (technique != null)
				{
					technique.SetTechniqueLevel(deployTroop.techniqueLevel);
				}
				EntityEntrance entityEntrance = unitEntity.FindComponent<EntityEntrance>();
				if (entityEntrance != null)
				{
					entityEntrance.StartEntrance(deployTroop.x, deployTroop.y);
				}
			}
			else
			{
				Logger.ErrorCh("tileworld", ErrorCodes.TileWorld, new object[]
				{
					"Tried to deploy troop: " + deployTroop.troopId + " more than once."
				});
			}
		}
		else
		{
			Logger.ErrorCh("tileworld", ErrorCodes.TileWorld, new object[]
			{
				"Input for troop id: " + deployTroop.troopId + " can not be found."
			});
		}
	}

	private void DeployBoost(PlayerInputDeployBattleBoostTO boost)
	{
		if (boost == null)
		{
			return;
		}
		base.World.WorldSession.RecordLog("BOOST {0}", new object[]
		{
			boost.boostId
		});
		TileEntity entity = base.World.OffensiveOwner.Entity;
		// Boost coordinates are whole tiles, and adding 0.5 aims the cast at the tile centre: (3,
		// 7) becomes (3.5, 7.5). The offensive owner's entity is both caster and target.
		CastData cd = new CastData(entity, entity, new Vector3((float)boost.x + 0.5f, (float)boost.y + 0.5f));
		BattleBoost boostById = Config.Shared.GetBoostById(boost.boostId);
		if (boostById != null)
		{
			// A boost that cannot be spent is skipped with no log, unlike troops and combiners.
			if (base.World.AttackerState.SpendBoost(boostById))
			{
				BattleBoostHelper.Cast(cd, boostById);
			}
		}
		else
		{
			Logger.WarnCh("tileworld", new object[]
			{
				"Could not find boost template: " + boost.boostId + " to be casted from input."
			});
		}
	}

	private void DeployCombiner(PlayerInputDeployCombinerTO deployCombiner)
	{
		if (deployCombiner == null)
		{
			return;
		}
		base.World.WorldSession.RecordLog("CMBNR {0}", new object[]
		{
			deployCombiner.combinerId
		});
		CombinerLevelTemplate combinerLevelTemplateById = Config.Shared.GetCombinerLevelTemplateById(deployCombiner.combinerId);
		if (combinerLevelTemplateById != null)
		{
			if (base.World.AttackerState.SpendCombiner(combinerLevelTemplateById))
			{
				TileEntity tileEntity = base.World.Factory.Create(combinerLevelTemplateById, base.World.OffensiveOwner, base.World.Factory.GenerateId(), null);
				Vector3 centerPosition = new Vector3(deployCombiner.x, deployCombiner.y, 0f);
				tileEntity.Position.SetCenterPosition(centerPosition);
				// The combiner faces the map centre. On a 40 by 40 map, a combiner at (10, 20)
				// gets the direction (10, 0), normalised to (1, 0).
				Vector3 normalized = new Vector3((float)Setup.Width * 0.5f - centerPosition.x, (float)Setup.Height * 0.5f - centerPosition.y, 0f).normalized;
				tileEntity.Position.FaceVector(normalized, false);
				// The combiner is queued on the attacker state rather than added to
				// World.Entities, as troops are.
				base.World.AttackerState.QueueCombinerTroop(tileEntity);
			}
			else
			{
				Logger.ErrorCh("tileworld", ErrorCodes.TileWorld, new object[]
				{
					"Tried to deploy combiner: " + deployCombiner.combinerId + " more than once."
				});
			}
		}
		else
		{
			Logger.ErrorCh("tileworld", ErrorCodes.TileWorld, new object[]
			{
				"Input for combiner id: " + deployCombiner.combinerId + " can not be found."
			});
		}
	}
}
