/*
 * Shared compile-time constants for the game, plus a few static fields whose values can be changed
 * at run time.
 */
using UnityEngine;

public static class Constants
{
	public const int BATTLE_ENGINE_VERSION = 16;

	/// <summary>
	/// 0.099609375 is exactly 51/512, so the step is stored without rounding; the next constant is
	/// its reciprocal, 512/51 ≈ 10.039216, letting code multiply instead of divide, so the two must
	/// change together.
	/// </summary>
	public const float WORLD_DELTA_TIME = 0.099609375f;

	public const float ONE_OVER_DELTA_TIME = 10.039216f;

	public const int MAX_TEXTURE_SIZE = 4096;

	public const string CLIENT_SALT = "CLIENT_SALT_PLACEHOLDER";

	public const int TROOP_DEPLOY_BOUND_BOUND = 8;

	public const int DEFAULT_LAYER = 0;

	public const int BACKGROUND_LAYER = 9;

	public const int FOREGROUND_LAYER = 10;

	public const int WorldBoundInvalidMoveTiles = 5;

	public const string RESOURCES_FALLBACK_SPRITE_PATH = "fallbacks/defaultSprite";

	public const string RESOURCES_LOW_LOD_PREFIX = "_low";

	public const string RESOURCES_BUNDLE_COMMON = "common";

	/// <summary>
	/// A mutable static rather than a constant, so its value can be set at run time; it starts
	/// false.
	/// </summary>
	public static bool LODSprites;

	public const string FAKE_WAR_RIVAL_ID = "warrival";

	public const string FAKE_WAR_FRIEND_PLAYER_CLIDE = "myfriend";

	public const string FAKE_WAR_RIVAL_PLAYER_CLIDE = "myenemy";

	public const ELODLevel DEFAULT_GENERAL_LOD = ELODLevel.High;

	public const string FACTION_DECEPTICON_ID = "decepticon";

	public const string FACTION_AUTOBOT_ID = "autobot";

	public const string FACTION_AUTOBOT_SUFFIX = "_A";

	public const string FACTION_DECEPTICON_SUFFIX = "_D";

	public const string TUTORIAL_SKIP_SPACEBRIDGE_SWITCH = "tutorial-noAutoSpaceBridge";

	public const string CANVAS_PVE_ID = "pve-snow";

	public const string CANVAS_PVP_ID = "pvp";

	public const string CANVAS_HOME_ID = "home";

	/// <summary>
	/// Vector3 is a struct and cannot be const, so static readonly is used instead.
	/// </summary>
	public static readonly Vector3 OFFSCREEN_LOCATION = new Vector3(-9000f, 9000f, -9000f);

	/// <summary>
	/// Plain statics, unlike the consts above, so any code can reassign them.
	/// </summary>
	public static string WALL_SLAVE_ID = "***LargeWallSlave***";

	public static string TELEMETRY_END_POINT = "https://events.telemetry.example/v1/upload";
}
