/*
 * Holds one lazily created settings object that the game reads through Instance. On first access
 * it loads the TextAsset "GameFeatures" from Resources and deserializes it into this type with
 * JsonFx. If the asset is missing, an instance with the initializers below is used. The result is
 * cached for the rest of the run, so later changes to the asset are not picked up. Any code can
 * change the public fields of this shared instance.
 */
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Tuning values and switches for battle, camera, deploy, HUD and debug behaviour. The defaults
/// below hold unless the resource "GameFeatures" (JSON, field names as here) sets others.
/// </summary>
public class GameFeatures
{
	private static GameFeatures instance;

	public static GameFeatures Instance
	{
		get
		{
			// The load runs only while instance is null, and nothing in this class resets it.
			if (instance == null)
			{
				TextAsset asset = Resources.Load<TextAsset>("GameFeatures");
				// JSON keys are matched to these public field names, so renaming a field changes
				// which key sets it.
				instance = asset != null ? JsonReader.Deserialize<GameFeatures>(asset.text) : new GameFeatures();
			}
			return instance;
		}
	}

	/// <summary>
	/// Every value below is used as loaded; this class applies no range check or clamping to any of
	/// them.
	/// </summary>
	public bool Battle_Change_SFX_On_Troop = false;
	public int Battle_CombinerReturnTroopDelay = 30;
	public int Battle_CombinerSpawnDelay = 30;
	public bool Battle_DefendersMelee = true;
	public bool Battle_HealthBar = true;
	public int Battle_MinimumTroopsAllowed = 1;
	public bool Battle_ProjectilePooling = true;
	public bool Battle_ShowRaidableRemains = true;
	public int Battle_WallRepathfindRange = 3;

	public float Camera_BattleIntroEndZoom = 0.5f;
	public float Camera_BattleIntroOffsetFromBottom = 10f;
	public float Camera_BattleIntroStartZoom = 1f;
	public bool Camera_BattleUseOffsets = false;
	public float Camera_BattleZoomSpeed = 1.5f;
	public float Camera_ShowFootStepVfx = 20f;

	public bool Debug_ChangeTroopsInBattle = false;

	public int Deploy_BackDepth = 4;
	public bool Deploy_DeployAnywhere = false;
	public int Deploy_Depth = 2;
	public int Deploy_EdgeCornerDist = 4;
	public int Deploy_EdgeLength = 40;
	public int Deploy_EdgeWidth = 6;
	public bool Deploy_EdgesOnly = false;
	public float Deploy_ThresholdDist = 20f;
	public float Deploy_ThresholdTime = 0.3f;

	public bool Display_BattleEffects = true;
	public bool Display_Canvas = true;
	public bool Display_Particles = true;

	public float Entrance_EdgeBias = 0.5f;

	public bool Features_ChatOnlineStatus = true;
	/// <summary>
	/// Zero or less leaves the tutorial group to the server.
	/// </summary>
	public int Features_OverrideTutorialGroup = 0;

	public float Hud_DeployedTroopButtonPositionVertical = 20f;
	public float Hud_DeployedTroopButtonScale = 0.8f;
	public float Hud_TechniqueTroopButtonAvailablePositionVertical = 0f;
	public float Hud_TechniqueTroopButtonOffscreenPositionVertical = -200f;
	public float Hud_TechniqueTroopButtonUnavailablePositionVertical = -60f;

	/// <summary>
	/// These three switches are off unless the asset turns them on.
	/// </summary>
	public bool IAP_ErrorAfterServerConsumes = false;
	public bool IAP_ErrorBeforeServerConsumes = false;
	public bool IAP_SimulateServerRejectConsume = false;

	public float Minion_Distance = 2f;
	public float Minion_Speed = 4f;
	public float Minion_Time = 0.5f;

	public float PostBattle_DelayAfterLastTroop = 0.5f;
	public float PostBattle_DelayBeforeFirstTroop = 0.5f;
	public float PostBattle_DelayBetweenTroops = 0.25f;
	public float PostBattle_DelayForEachTroop = 1f;
	public float PostBattle_LevelUpAnimationLength = 1.5f;

	public float Separation_KnockbackGlobalMultiplier = 1f;
	public float Separation_KnockbackScoutMultiplier = 1f;
	public float Separation_ProjectileWithinProximityTimeToTarget = 0.2f;

	public bool Show_PowerLevels = true;

	/// <summary>
	/// Three parts of one spawn point, all zero by default.
	/// </summary>
	public float Shuttle_SpawnPointX = 0f;
	public float Shuttle_SpawnPointY = 0f;
	public float Shuttle_SpawnPointZ = 0f;

	public bool TeamScreen_ExtraLogging = false;
	public float TeamScreen_InitialTargetDistance = 6f;
	/// <summary>
	/// Names in this group mix cases, e.g. angleTouchSpeedX next to InitialTargetDistance, and the
	/// JSON keys must use them exactly as written.
	/// </summary>
	public float TeamScreen_angleTouchSpeedX = 0.2f;
	public float TeamScreen_angleTouchSpeedY = 0.2f;
	public float TeamScreen_angularVelocityFrameDecay = 0.9f;
	public float TeamScreen_angularVelocitySpringFactor = 0.3f;
	public float TeamScreen_automaticOrbitSpeed = 5f;
	public float TeamScreen_combinerInitialTargetDistance = 10f;
	/// <summary>
	/// The order of the min, initial and max distances is not enforced here.
	/// </summary>
	public float TeamScreen_combinerMaxTargetDistance = 14f;
	public float TeamScreen_combinerMinTargetDistance = 6f;
	public float TeamScreen_maxAngleX = 60f;
	public float TeamScreen_maxTargetDistance = 10f;
	public float TeamScreen_minAngleX = -10f;
	public float TeamScreen_minTargetDistance = 3f;
	public float TeamScreen_minimumCameraY = 0.2f;

	public bool TechniqueTap_AutoSelect = false;
	public bool TechniqueTap_Enabled = true;
	public bool TechniqueTap_HighlightTroopWhenReady = true;
	public float TechniqueTap_SelectRadius = 1.5f;

	public int Technique_CostRise = 1;
	public float Technique_TickRate = 1f;
	public bool Technique_TickRateEnabled = false;

	public bool Test_AlwaysShowLastReplay = false;

	public float UI_CombinerCombineCameraMoveDuration = 0.5f;
	public bool UI_HealthBarAlwaysForTroops = false;
	public bool UI_HealthBarDecreaseWithMaxHP = true;
	public float UI_HealthBarMinHPScale = 0.5f;
	public float UI_HealthBarScale = 1f;

	public float XPBar_FastForwardSpeedMultiplier = 4f;
	public float XPBar_TimeToFillBar = 1f;
}
