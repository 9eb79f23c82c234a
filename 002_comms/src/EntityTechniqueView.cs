/*
 * Shows a troop's technique feedback: camera follow, speed-dependent VFX while a warrior ram runs,
 * and a flag marking the technique's target. OnInit subscribes to the battle director;
 * SetTechnique must be called to hook technique start and end. Each Unity Update refreshes the
 * target flag and the ram behaviour. A stopping battle stage or a destroyed castle disables the
 * component and clears the flag, and ClearOverlayUI or OnDestroy drops the director subscriptions.
 */
using UnityEngine;

using com.torvinex.wolf.config;

public sealed class EntityTechniqueView : ViewComponent
{
	private EntityTechnique techniqueComponent;
	
	private TechniqueWarrior ramInProgress;

	private GameObject ramSpeedVfx;
	
	private TroopViewComponent troopView;

	/// <summary>
	/// Set only when OnInit subscribed, so OnDestroy unsubscribes only then.
	/// </summary>
	private bool isListening;

	public override void OnInit()
	{
		base.OnInit();

		if (Entity != null
			&& Entity.World != null
			&& Entity.World.BattleDirector != null)
		{
			Entity.World.BattleDirector.OnCastleDestroyed += CastleDestroyed;
			Entity.World.BattleDirector.StageChanged += BattleStageChanged;
			isListening = true;
		}
	}

	/// <summary>
	/// Technique events are unhooked here, and the camera stops following in case a technique was
	/// still running.
	/// </summary>
	public override void OnRelease()
	{
		ClearOverlayUI();

		if (techniqueComponent != null)
		{
			techniqueComponent.OnStartTechnique -= OnStartedTechnique;
			techniqueComponent.OnEndTechnique -= OnEndedTechnique;
		}

		/* DeployMe/CR Style */
		if (WorldView.Current != null &&
		    WorldView.Current.Camera != null &&
		    Entity != null)
		{
			WorldView.Current.Camera.StopFollowingEntityForTechnique(Entity);
		}
	}

	private void Update()
	{
		UpdateTargetFlag();
		UpdateRamBehaviour();
	}

	private void UpdateRamBehaviour()
	{
		if (ramInProgress != null)
		{
			// Nothing runs unless the ram has a speed vfx or hides the troop at speed.
			if (ramInProgress.speedVfx != null || ramInProgress.hideWhenAboveSpeedThreshold)
			{
				var sqrMag = Entity.Navigation.VelocityAsUnitsPerSecond.sqrMagnitude;
				// Squared values are compared to skip a square root: a threshold of 4 units per
				// second compares against 16.
				var sqrThreshold = ramInProgress.vfxSpeedThreshold * ramInProgress.vfxSpeedThreshold;
				var above = (sqrMag > sqrThreshold);

				// The vfx is created lazily the first time speed passes the threshold, then reused
				// and toggled rather than rebuilt.
				if (ramSpeedVfx == null)
				{
					if (above && ramInProgress.speedVfx != null)
					{
						var model = EntityModelFactory.Instance.GetModelForAsset(ramInProgress.speedVfx);
						if (model != null)
						{
							ramSpeedVfx = (model as MonoBehaviour).gameObject;
						}
					}
				}

				if (ramSpeedVfx != null)
				{
					if (above)
					{
						if (!ramSpeedVfx.activeSelf)
						{
							ramSpeedVfx.SetActive(true);
						}
						ramSpeedVfx.transform.position = Entity.ProjectedViewPosition;
						ramSpeedVfx.transform.rotation = Entity.ProjectedViewOrientation;
					}
					else if (ramSpeedVfx.activeSelf)
					{
						ramSpeedVfx.SetActive(false);
					}
				}

				// Only the alternate subview is hidden at speed; any other active subview stays
				// visible.
				if (ramInProgress.hideWhenAboveSpeedThreshold)
				{
					if (troopView != null && troopView.activeSubView != null)
					{
						if (troopView.activeSubView == troopView.AltSubView)
						{
							troopView.activeSubView.gameObject.SetActive(!above);
						}
					}
				}
			}
		}
	}

	const float offsetCacheThreshold = 0.1f; // no need to track "arrive" so check less than normal
	DeployOverlayUI TargetPositionFlag;
	float hasUpdatedFlag;
	private void UpdateTargetFlag()
	{
		// Frame time is accumulated and the flag is not touched until it reaches
		// offsetCacheThreshold seconds.
		if (hasUpdatedFlag < offsetCacheThreshold)
		{
			hasUpdatedFlag += Time.deltaTime;
			return;
		}

		bool show = false;
		if (techniqueComponent != null && techniqueComponent.TechniqueIsInProgress() && Entity != null)
		{
			var tn = Entity.Navigation as TechniqueNavigation;
			if (tn != null)
			{
				var techTarget = tn.GetTechniqueTarget();
				if(techTarget.HasValue) 
				{
					show = true;
					// The flag UI is built lazily from the shared UI config prefab on the first
					// frame a target exists.
					if(TargetPositionFlag == null) 
					{
						var overlayAsset = Config.Shared.uiConfig.troopTargetOverlay;
						var prefab = ResourceLoader.Instance.Load(overlayAsset); // overlay is a UI at the moment...
						if(prefab) 
						{
							TargetPositionFlag = RootUI.AddPrefab<DeployOverlayUI>(prefab);
							TargetPositionFlag.SetTroop(Entity.TemplateAsTroop);
						}
					}
					
					if(TargetPositionFlag != null) 
					{
						TargetPositionFlag.UpdatePosition(techTarget.Value, true);
					}
				}
			}
		}
		
		// Unity's overloaded null check reports the destroyed flag as null from the next frame, so
		// a later target builds a new one.
		if(!show && TargetPositionFlag != null) 
		{
			GameObject.Destroy(TargetPositionFlag.gameObject);
		}
	}

	/// <summary>
	/// Called after OnInit to hook technique start and end; a null technique hooks nothing.
	/// </summary>
	public void SetTechnique(EntityTechnique entityTechnique)
	{
		techniqueComponent = entityTechnique;

		if (techniqueComponent != null)
		{
			techniqueComponent.OnStartTechnique += OnStartedTechnique;
			techniqueComponent.OnEndTechnique += OnEndedTechnique;
		}
	}

	/// <summary>
	/// Clears the ram so UpdateRamBehaviour stops, hides its vfx and shows any subview hidden at
	/// speed.
	/// </summary>
	private void OnEndedTechnique()
	{
		/* DeployMe/CR Style */
		if (WorldView.Current != null &&
		    WorldView.Current.Camera != null &&
		    Entity != null)
		{
			WorldView.Current.Camera.StopFollowingEntityForTechnique(Entity);
		}
		ramInProgress = null;
		if (ramSpeedVfx != null && ramSpeedVfx.activeSelf)
		{
			ramSpeedVfx.SetActive(false);
		}

		// show if possibly hidden when going quickly
		if (troopView != null && troopView.activeSubView != null)
		{
			if (!troopView.activeSubView.gameObject.activeSelf)
			{
				troopView.activeSubView.gameObject.SetActive(true);
			}
		}
	}

	private void OnStartedTechnique()
	{
		TurnToFaceTarget();

		/* DeployMe/CR Style */
		if (WorldView.Current != null &&
		    WorldView.Current.Camera != null &&
		    Entity != null &&
		    Entity.Owner == Entity.World.OffensiveOwner)
		{
			WorldView.Current.Camera.StartFollowingEntityForTechnique(Entity);
		}

		if (techniqueComponent != null)
		{
			var t = techniqueComponent.GetTechniqueTemplate();
			// The cast yields null for non-warrior techniques, so ram handling runs only for
			// warrior techniques.
			ramInProgress = t as TechniqueWarrior;
		}

		// Looked up on the first technique start and kept afterwards.
		if(troopView == null) {
			troopView = gameObject.GetComponent<TroopViewComponent>();
		}
	}

	void BattleStageChanged(BattleDirectorStage stage)
	{
		// Only the Stopping stage ends technique feedback; other stages are ignored.
		if (this && stage == BattleDirectorStage.Stopping)
		{
			enabled = false;
			ClearOverlayUI();
		}
	}

	void CastleDestroyed()
	{
		enabled = false;
		ClearOverlayUI();
	}

	void OnDestroy()
	{
		if (isListening && Entity != null && Entity.World != null  && Entity.World.BattleDirector != null)
		{
			Entity.World.BattleDirector.OnCastleDestroyed -= CastleDestroyed;
			Entity.World.BattleDirector.StageChanged -= BattleStageChanged;
			isListening = false;
		}
	}

	/// <summary>
	/// Also unsubscribes from the director, so after this the stage and castle handlers no longer
	/// fire.
	/// </summary>
	void ClearOverlayUI()
	{
		if (TargetPositionFlag != null)
		{
			GameObject.Destroy(TargetPositionFlag.gameObject);
		}
		if (Entity != null && Entity.World != null && Entity.World.BattleDirector != null)
		{
			isListening = false;
			Entity.World.BattleDirector.OnCastleDestroyed -= CastleDestroyed;
			Entity.World.BattleDirector.StageChanged -= BattleStageChanged;
		}
	}

	private void TurnToFaceTarget()
	{
		if (techniqueComponent != null && techniqueComponent.GetTechniqueTemplate() != null)
		{
			// Turning happens once, at technique start.
			if (techniqueComponent.GetTechniqueTemplate().turnToFaceTarget == true)
			{
				Entity.Position.FaceToTarget();
			}
		}
	}
}
