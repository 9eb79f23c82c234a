/// <summary>
/// Names integer error codes as constants under one static class. NotError is 0 and UnityError is
/// -1. The other codes run upward from 9, with some values unassigned (1 to 8 and 21).
/// PLAYING_ON_ANOTHER_DEVICE sits apart at 1033. Nothing checks for duplicate values, so two names
/// could silently share a number. Because these are const, their values are copied into calling
/// code at compile time, so renumbering one needs its callers rebuilt.
/// </summary>
public static class ErrorCodes
{
	public const int PLAYING_ON_ANOTHER_DEVICE = 1033;


	public const int NotError = 0;
	public const int UnityError = -1;
	public const int Net = 9;
	public const int GatewayError = 10;
	public const int RpcError = 11;
	public const int ConfigLoad = 12;
	public const int ResourceMissing = 13;
	public const int SpriteMissing = 14;
	public const int CommsQueueError = 15;
	public const int PrefabSetup = 16;
	public const int HarvestResource = 17;
	public const int ResourceDistribution = 18;
	public const int SceneTransition = 19;
	public const int TileWorld = 20;

	public const int SoundInit = 22;
	public const int AllianceRoleChange = 23;

	public const int AllianceContestNotFound = 24;
	public const int LeaderboardLoad = 25;
	public const int AssetError = 26;
	public const int Actions = 27;

	public const int LoadProfile = 28;
	public const int PlayerStat = 29;
	public const int PluginError = 30;
	public const int AssetBundleError = 31;

	public const int ObbError = 32;
	public const int Profile = 33;
	public const int Troop = 34;

	public const int RoosterError = 35;
	public const int BuildingError = 36;

	public const int UserFingerprintError = 37;

	public const int MapNodeViewError = 38;

	public const int ReplayRandomSeedOutOfSync = 39;
	public const int PurchaseNotInProgress = 40;
	public const int PurchaseIncorrectSku = 41;
	public const int PurchaseBadDeveloperPayload = 42;
	public const int PurchaseFailed = 43;
	public const int Reward = 44;

	public const int RequirementSwitchPredicate = 45;
	public const int ConfigParse = 46;
	public const int EntityUID = 47;
	public const int DefenderTitanLevel = 48;
	public const int AssetBundleManifestDownloadFail = 49;

	public const int TroopDonation = 50;
	public const int TileWorldDeterminism = 51;

	public const int ReplayOutOfSync = 52;
	public const int Feedback = 53;

	public const int SessionError = 54;

	public const int HardCrash = 55;
	public const int BattleValidatorFail = 56;
	public const int InvalidSwitch = 57;

	public const int TooManyVertPanel = 58;

	public const int UnlocalisedText = 59;

	public const int UISetup = 60;
	public const int MeshUnreadable = 61;
	public const int NoFaction = 62;
	public const int TroopMissing = 63;
	public const int NotEnoughXpAndSpark = 64;

	public const int NoCampaign = 65;
	public const int InvalidVariant = 66;
	public const int GoogleConversionTrackingError = 67;
	public const int CannotLogEventFacebookNotInitialized = 68;
	public const int RestoreIAPFailed = 69;
	public const int PurchaseValidationFailed = 70;
	public const int ConsumeComplete = 71;
	public const int Swrve_Error = 72;
	public const int MissingIAPParameters = 73;
	public const int TimelineError = 74;
	public const int AssetBundleDownloadError = 75;
	public const int EGL_Error = 76;
	public const int GooglePlayLoginError = 77;
	public const int Audio = 78;
	public const int AnalyticsError = 79;
	public const int ProjectileError = 80;
	public const int AssetBundleNotLoadedError = 81;
	public const int NotEnoughDiskSpaceForAssetBundles = 82;
	public const int CanNotGetDiskSpaceAvailable = 83;
	public const int AttributionErrorCodeNotValid = 84;
	public const int AttributionNotInited = 85;
	public const int SoundAddAudioPrefab = 86;
	public const int InvalidContestConfig = 87;
	public const int SceneLoadFail = 88;
	public const int UnknownBattleType = 89;
	public const int IAPWarning = 90;
	public const int IAPInfo = 91;
	/// <summary>
	/// New codes should continue from 95.
	/// </summary>
	public const int UrlSprite = 92;
	public const int TimelineHasTooManySteps = 93;
	public const int TimelineIdInvalid = 94;
}
