/*
 * Carries UI settings: mostly string ids of Unity assets, plus four float timings, a
 * RequirementTemplate and a CanvasHudConfig. ReadKey is handed one tag at a time and stores the
 * decoded value in the field for that tag, skipping tags it does not know. Write emits the same
 * tags, 1 to 72, in ascending order, leaving out empty strings, zero floats and null objects. Each
 * *_id string has a JsonIgnore property that resolves it through
 * GetDb<GameConfig>().GetUnityAssetById and keeps the result in a private backing field. That
 * field is looked up again only when _IsPropertyDirty reports true for the cached asset and the
 * current id.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class UiConfig : RakshaItem {

		// Members
		public string TroopSelectViewPrefab_id = "";
		/// <summary>
		/// Each *_id string starts as "", which Write treats like null and never emits, so an
		/// untouched id adds nothing to the output and reads back as "".
		/// </summary>
		public string activateCombinerSelectorDialog_id = "";
		public string alertToast_id = "";
		/// <summary>
		/// Tag 4, built by RequirementTemplate.ReadAndCreate instead of ReadObject; it stays null
		/// until that tag is read, and Write skips it while null.
		/// </summary>
		public RequirementTemplate allianceButtonRequirement;
		public string allianceLeaderboardDialog_id = "";
		public string allianceProfileDialog_id = "";
		public string battleLogDialog_id = "";
		public string battleStoneRequirementDialog_id = "";
		public string blacksmithOverlay_id = "";
		/// <summary>
		/// The float timings (tags 10, 11, 32 and 42) default to 0, and Write omits any value equal
		/// to 0. For example, -0f compares equal to 0, so it is not written and reads back as 0f.
		/// </summary>
		public float bundleHUDRefreshTimeInSeconds;
		public float bundleHUDSwitchTimeInSeconds;
		/// <summary>
		/// Tag 12, decoded by ProtoInput.ReadObject with the CanvasHudConfig type and then cast;
		/// unlike tag 4 it does not go through a static factory.
		/// </summary>
		public CanvasHudConfig canvasHudConfig;
		public string changeNameDialog_id = "";
		public string chargeBuildingOverlayUI_id = "";
		public string chatRequestJoinUI_id = "";
		public string chestIcon_id = "";
		public string combinerDetailDialogPrefab_id = "";
		public string combinerEntranceVisualiser_id = "";
		public string combinerLabBackground_id = "";
		public string combinerLabDialog_id = "";
		public string combinerUpgradeDialog_id = "";
		public string defaultTooltipPrefab_id = "";
		public string diamondConfirmDialog_id = "";
		public string faqCategoryDialog_id = "";
		public string findAllianceDialog_id = "";
		public string hubDialog_id = "";
		public string imageResourceRequirementDialog_id = "";
		public string joinAllianceDialog_id = "";
		public string messageEntryDialog_id = "";
		public string nameYourVillageDialog_id = "";
		public string negativeClickFeedback_id = "";
		public float newsfeedHUDSwitchTimeInSeconds;
		public string notificationsDialog_id = "";
		public string outpostTroopSelectorDialog_id = "";
		public string playerLevelUpDialog_id = "";
		public string postBattle_id = "";
		public string postBattleTroopView_id = "";
		public string postBattleXPDialog_id = "";
		public string postEventBattle_id = "";
		public string repairingOverlayUI_id = "";
		public string reportOffenceDialog_id = "";
		public float resourceAnimation;
		public string roleMemberSelectList_id = "";
		public string searchAllianceDialog_id = "";
		public string settingsDialog_id = "";
		public string shareReplayDialog_id = "";
		public string singleLeaderboardDialog_id = "";
		public string spaceBridgeBackground_id = "";
		public string spaceBridgeDialog_id = "";
		public string spaceBridgeOverlay_id = "";
		public string spaceBridgeReadyPrefab_id = "";
		public string statTooltipPrefab_id = "";
		public string teamScreenBackground_id = "";
		public string threeDimensionalViewGreyscaleMaterial_id = "";
		public string threeDimensionalViewOverrideMaterial_id = "";
		public string timeLimitedBundleDialog_id = "";
		public string timeLimitedBundleShopItem_id = "";
		public string timeLimitedChestShopItem_id = "";
		public string troopDetailDialogPrefab_id = "";
		public string troopEntranceVisualiser_id = "";
		public string troopInfoDialog_id = "";
		public string troopOutpostOverlayUI_id = "";
		public string troopSelectDialog_id = "";
		public string troopTargetOverlay_id = "";
		public string troopUiAnimator_id = "";
		public string troopUpgradedDialog_id = "";
		public string underconstructionOverlayUI_id = "";
		public string upgradeOverlayUI_id = "";
		public string upgradeWeaponDialog_id = "";
		public string variantSelectionDialog_id = "";
		public string visitHud_id = "";
		public string waitingJoinAllianceDialog_id = "";

		/// <summary>
		/// Backing cache for TroopSelectViewPrefab, resolved from TroopSelectViewPrefab_id (tag 1);
		/// the same cache, dirty check and lookup pattern repeats for every asset property below.
		/// </summary>
		private UnityAsset _TroopSelectViewPrefab;

		/// <summary>
		/// JsonIgnore keeps the resolved asset out of JsonFx serialization, so only
		/// TroopSelectViewPrefab_id goes into JSON and the asset is looked up again from it when
		/// read.
		/// </summary>
		[JsonIgnore]
		public UnityAsset TroopSelectViewPrefab
		{
			get {
				// _IsPropertyDirty receives the cached asset and the current id; when it returns
				// false the earlier lookup is reused and GetUnityAssetById is not called.
				if (_IsPropertyDirty(_TroopSelectViewPrefab, TroopSelectViewPrefab_id)) {
					// The getter depends on GetDb<GameConfig>() returning a database, and the
					// lookup result replaces the cache even if it is the same asset.
					_TroopSelectViewPrefab = GetDb<GameConfig>().GetUnityAssetById(TroopSelectViewPrefab_id);
				}
				// Returns whatever the cache holds, whether or not a lookup ran on this read.
				return _TroopSelectViewPrefab;
			}
		}

		/// <summary>
		/// Cache for activateCombinerSelectorDialog, looked up from
		/// activateCombinerSelectorDialog_id, which ReadKey fills from tag 2; nothing in the class
		/// other than the getter assigns it.
		/// </summary>
		private UnityAsset _activateCombinerSelectorDialog;

		[JsonIgnore]
		public UnityAsset activateCombinerSelectorDialog
		{
			get {
				if (_IsPropertyDirty(_activateCombinerSelectorDialog, activateCombinerSelectorDialog_id)) {
					_activateCombinerSelectorDialog = GetDb<GameConfig>().GetUnityAssetById(activateCombinerSelectorDialog_id);
				}
				return _activateCombinerSelectorDialog;
			}
		}

		/// <summary>
		/// Cache for alertToast; its id arrives as tag 3, and a new lookup happens only when
		/// _IsPropertyDirty flags the cached asset and the id.
		/// </summary>
		private UnityAsset _alertToast;

		[JsonIgnore]
		public UnityAsset alertToast
		{
			get {
				if (_IsPropertyDirty(_alertToast, alertToast_id)) {
					_alertToast = GetDb<GameConfig>().GetUnityAssetById(alertToast_id);
				}
				return _alertToast;
			}
		}

		/// <summary>
		/// Holds the asset for allianceLeaderboardDialog_id (tag 5); tag 4, between tags 3 and 5,
		/// is the requirement object, which has no asset property.
		/// </summary>
		private UnityAsset _allianceLeaderboardDialog;

		[JsonIgnore]
		public UnityAsset allianceLeaderboardDialog
		{
			get {
				if (_IsPropertyDirty(_allianceLeaderboardDialog, allianceLeaderboardDialog_id)) {
					_allianceLeaderboardDialog = GetDb<GameConfig>().GetUnityAssetById(allianceLeaderboardDialog_id);
				}
				return _allianceLeaderboardDialog;
			}
		}

		/// <summary>
		/// Cached asset for allianceProfileDialog_id, tag 6; the property has no setter, so
		/// pointing it at another asset means changing the id field.
		/// </summary>
		private UnityAsset _allianceProfileDialog;

		[JsonIgnore]
		public UnityAsset allianceProfileDialog
		{
			get {
				if (_IsPropertyDirty(_allianceProfileDialog, allianceProfileDialog_id)) {
					_allianceProfileDialog = GetDb<GameConfig>().GetUnityAssetById(allianceProfileDialog_id);
				}
				return _allianceProfileDialog;
			}
		}

		/// <summary>
		/// Cache behind battleLogDialog, keyed by battleLogDialog_id from tag 7; the getter has no
		/// empty-id branch, so an unset id still reaches GetUnityAssetById when the dirty check
		/// fires.
		/// </summary>
		private UnityAsset _battleLogDialog;

		[JsonIgnore]
		public UnityAsset battleLogDialog
		{
			get {
				if (_IsPropertyDirty(_battleLogDialog, battleLogDialog_id)) {
					_battleLogDialog = GetDb<GameConfig>().GetUnityAssetById(battleLogDialog_id);
				}
				return _battleLogDialog;
			}
		}

		/// <summary>
		/// battleStoneRequirementDialog resolves battleStoneRequirementDialog_id (tag 8) through
		/// the GameConfig asset lookup and keeps the result here between reads.
		/// </summary>
		private UnityAsset _battleStoneRequirementDialog;

		[JsonIgnore]
		public UnityAsset battleStoneRequirementDialog
		{
			get {
				if (_IsPropertyDirty(_battleStoneRequirementDialog, battleStoneRequirementDialog_id)) {
					_battleStoneRequirementDialog = GetDb<GameConfig>().GetUnityAssetById(battleStoneRequirementDialog_id);
				}
				return _battleStoneRequirementDialog;
			}
		}

		/// <summary>
		/// Cache for blacksmithOverlay from blacksmithOverlay_id, tag 9; tags 10 to 12, which
		/// follow it, are timings and a HUD config with no asset property.
		/// </summary>
		private UnityAsset _blacksmithOverlay;

		[JsonIgnore]
		public UnityAsset blacksmithOverlay
		{
			get {
				if (_IsPropertyDirty(_blacksmithOverlay, blacksmithOverlay_id)) {
					_blacksmithOverlay = GetDb<GameConfig>().GetUnityAssetById(blacksmithOverlay_id);
				}
				return _blacksmithOverlay;
			}
		}

		/// <summary>
		/// Cache for changeNameDialog, keyed by changeNameDialog_id (tag 13); JsonIgnore keeps the
		/// property out of JSON while the id field stays in.
		/// </summary>
		private UnityAsset _changeNameDialog;

		[JsonIgnore]
		public UnityAsset changeNameDialog
		{
			get {
				if (_IsPropertyDirty(_changeNameDialog, changeNameDialog_id)) {
					_changeNameDialog = GetDb<GameConfig>().GetUnityAssetById(changeNameDialog_id);
				}
				return _changeNameDialog;
			}
		}

		/// <summary>
		/// chargeBuildingOverlayUI caches the lookup of chargeBuildingOverlayUI_id, read from tag
		/// 14; only the getter writes this field.
		/// </summary>
		private UnityAsset _chargeBuildingOverlayUI;

		[JsonIgnore]
		public UnityAsset chargeBuildingOverlayUI
		{
			get {
				if (_IsPropertyDirty(_chargeBuildingOverlayUI, chargeBuildingOverlayUI_id)) {
					_chargeBuildingOverlayUI = GetDb<GameConfig>().GetUnityAssetById(chargeBuildingOverlayUI_id);
				}
				return _chargeBuildingOverlayUI;
			}
		}

		/// <summary>
		/// Cached asset for chatRequestJoinUI_id, tag 15; the getter refreshes it only when the
		/// dirty check returns true.
		/// </summary>
		private UnityAsset _chatRequestJoinUI;

		[JsonIgnore]
		public UnityAsset chatRequestJoinUI
		{
			get {
				if (_IsPropertyDirty(_chatRequestJoinUI, chatRequestJoinUI_id)) {
					_chatRequestJoinUI = GetDb<GameConfig>().GetUnityAssetById(chatRequestJoinUI_id);
				}
				return _chatRequestJoinUI;
			}
		}

		/// <summary>
		/// chestIcon caches the asset for chestIcon_id from tag 16; the property is read-only, and
		/// the id field is what selects the asset.
		/// </summary>
		private UnityAsset _chestIcon;

		[JsonIgnore]
		public UnityAsset chestIcon
		{
			get {
				if (_IsPropertyDirty(_chestIcon, chestIcon_id)) {
					_chestIcon = GetDb<GameConfig>().GetUnityAssetById(chestIcon_id);
				}
				return _chestIcon;
			}
		}

		/// <summary>
		/// Cache for combinerDetailDialogPrefab, keyed by combinerDetailDialogPrefab_id (tag 17);
		/// Write uses the same tag number for that id.
		/// </summary>
		private UnityAsset _combinerDetailDialogPrefab;

		[JsonIgnore]
		public UnityAsset combinerDetailDialogPrefab
		{
			get {
				if (_IsPropertyDirty(_combinerDetailDialogPrefab, combinerDetailDialogPrefab_id)) {
					_combinerDetailDialogPrefab = GetDb<GameConfig>().GetUnityAssetById(combinerDetailDialogPrefab_id);
				}
				return _combinerDetailDialogPrefab;
			}
		}

		/// <summary>
		/// combinerEntranceVisualiser keeps the asset for combinerEntranceVisualiser_id, tag 18; an
		/// empty id is not special-cased and goes through the same lookup.
		/// </summary>
		private UnityAsset _combinerEntranceVisualiser;

		[JsonIgnore]
		public UnityAsset combinerEntranceVisualiser
		{
			get {
				if (_IsPropertyDirty(_combinerEntranceVisualiser, combinerEntranceVisualiser_id)) {
					_combinerEntranceVisualiser = GetDb<GameConfig>().GetUnityAssetById(combinerEntranceVisualiser_id);
				}
				return _combinerEntranceVisualiser;
			}
		}

		/// <summary>
		/// Cache for combinerLabBackground from combinerLabBackground_id (tag 19); a lookup runs
		/// only when _IsPropertyDirty reports true.
		/// </summary>
		private UnityAsset _combinerLabBackground;

		[JsonIgnore]
		public UnityAsset combinerLabBackground
		{
			get {
				if (_IsPropertyDirty(_combinerLabBackground, combinerLabBackground_id)) {
					_combinerLabBackground = GetDb<GameConfig>().GetUnityAssetById(combinerLabBackground_id);
				}
				return _combinerLabBackground;
			}
		}

		/// <summary>
		/// combinerLabDialog caches the lookup of combinerLabDialog_id, tag 20; no code besides its
		/// getter assigns this field.
		/// </summary>
		private UnityAsset _combinerLabDialog;

		[JsonIgnore]
		public UnityAsset combinerLabDialog
		{
			get {
				if (_IsPropertyDirty(_combinerLabDialog, combinerLabDialog_id)) {
					_combinerLabDialog = GetDb<GameConfig>().GetUnityAssetById(combinerLabDialog_id);
				}
				return _combinerLabDialog;
			}
		}

		/// <summary>
		/// Cache for combinerUpgradeDialog, keyed by combinerUpgradeDialog_id read from tag 21; the
		/// property carries JsonIgnore, so the id alone represents it in JSON.
		/// </summary>
		private UnityAsset _combinerUpgradeDialog;

		[JsonIgnore]
		public UnityAsset combinerUpgradeDialog
		{
			get {
				if (_IsPropertyDirty(_combinerUpgradeDialog, combinerUpgradeDialog_id)) {
					_combinerUpgradeDialog = GetDb<GameConfig>().GetUnityAssetById(combinerUpgradeDialog_id);
				}
				return _combinerUpgradeDialog;
			}
		}

		/// <summary>
		/// defaultTooltipPrefab resolves defaultTooltipPrefab_id (tag 22) and keeps the asset here
		/// until the dirty check asks for a new lookup.
		/// </summary>
		private UnityAsset _defaultTooltipPrefab;

		[JsonIgnore]
		public UnityAsset defaultTooltipPrefab
		{
			get {
				if (_IsPropertyDirty(_defaultTooltipPrefab, defaultTooltipPrefab_id)) {
					_defaultTooltipPrefab = GetDb<GameConfig>().GetUnityAssetById(defaultTooltipPrefab_id);
				}
				return _defaultTooltipPrefab;
			}
		}

		/// <summary>
		/// Cache for diamondConfirmDialog from diamondConfirmDialog_id, tag 23; there is no setter,
		/// so changes go through the id field.
		/// </summary>
		private UnityAsset _diamondConfirmDialog;

		[JsonIgnore]
		public UnityAsset diamondConfirmDialog
		{
			get {
				if (_IsPropertyDirty(_diamondConfirmDialog, diamondConfirmDialog_id)) {
					_diamondConfirmDialog = GetDb<GameConfig>().GetUnityAssetById(diamondConfirmDialog_id);
				}
				return _diamondConfirmDialog;
			}
		}

		/// <summary>
		/// faqCategoryDialog caches the asset for faqCategoryDialog_id (tag 24); each refresh
		/// replaces the cache with the lookup result.
		/// </summary>
		private UnityAsset _faqCategoryDialog;

		[JsonIgnore]
		public UnityAsset faqCategoryDialog
		{
			get {
				if (_IsPropertyDirty(_faqCategoryDialog, faqCategoryDialog_id)) {
					_faqCategoryDialog = GetDb<GameConfig>().GetUnityAssetById(faqCategoryDialog_id);
				}
				return _faqCategoryDialog;
			}
		}

		/// <summary>
		/// Cache for findAllianceDialog, keyed by findAllianceDialog_id from tag 25; it is assigned
		/// only inside the getter.
		/// </summary>
		private UnityAsset _findAllianceDialog;

		[JsonIgnore]
		public UnityAsset findAllianceDialog
		{
			get {
				if (_IsPropertyDirty(_findAllianceDialog, findAllianceDialog_id)) {
					_findAllianceDialog = GetDb<GameConfig>().GetUnityAssetById(findAllianceDialog_id);
				}
				return _findAllianceDialog;
			}
		}

		/// <summary>
		/// hubDialog keeps the asset looked up from hubDialog_id, tag 26; repeated reads reuse it
		/// while _IsPropertyDirty returns false.
		/// </summary>
		private UnityAsset _hubDialog;

		[JsonIgnore]
		public UnityAsset hubDialog
		{
			get {
				if (_IsPropertyDirty(_hubDialog, hubDialog_id)) {
					_hubDialog = GetDb<GameConfig>().GetUnityAssetById(hubDialog_id);
				}
				return _hubDialog;
			}
		}

		/// <summary>
		/// Cache for imageResourceRequirementDialog from imageResourceRequirementDialog_id (tag
		/// 27); an unset id of "" still goes to GetUnityAssetById when the check fires.
		/// </summary>
		private UnityAsset _imageResourceRequirementDialog;

		[JsonIgnore]
		public UnityAsset imageResourceRequirementDialog
		{
			get {
				if (_IsPropertyDirty(_imageResourceRequirementDialog, imageResourceRequirementDialog_id)) {
					_imageResourceRequirementDialog = GetDb<GameConfig>().GetUnityAssetById(imageResourceRequirementDialog_id);
				}
				return _imageResourceRequirementDialog;
			}
		}

		/// <summary>
		/// joinAllianceDialog caches the lookup of joinAllianceDialog_id, tag 28; JsonIgnore on the
		/// property leaves only the id in JSON.
		/// </summary>
		private UnityAsset _joinAllianceDialog;

		[JsonIgnore]
		public UnityAsset joinAllianceDialog
		{
			get {
				if (_IsPropertyDirty(_joinAllianceDialog, joinAllianceDialog_id)) {
					_joinAllianceDialog = GetDb<GameConfig>().GetUnityAssetById(joinAllianceDialog_id);
				}
				return _joinAllianceDialog;
			}
		}

		/// <summary>
		/// Cache for messageEntryDialog, keyed by messageEntryDialog_id (tag 29); the same tag
		/// number is used by Write.
		/// </summary>
		private UnityAsset _messageEntryDialog;

		[JsonIgnore]
		public UnityAsset messageEntryDialog
		{
			get {
				if (_IsPropertyDirty(_messageEntryDialog, messageEntryDialog_id)) {
					_messageEntryDialog = GetDb<GameConfig>().GetUnityAssetById(messageEntryDialog_id);
				}
				return _messageEntryDialog;
			}
		}

		/// <summary>
		/// nameYourVillageDialog resolves nameYourVillageDialog_id from tag 30 and keeps the asset
		/// here between dirty checks.
		/// </summary>
		private UnityAsset _nameYourVillageDialog;

		[JsonIgnore]
		public UnityAsset nameYourVillageDialog
		{
			get {
				if (_IsPropertyDirty(_nameYourVillageDialog, nameYourVillageDialog_id)) {
					_nameYourVillageDialog = GetDb<GameConfig>().GetUnityAssetById(nameYourVillageDialog_id);
				}
				return _nameYourVillageDialog;
			}
		}

		/// <summary>
		/// Cache for negativeClickFeedback from negativeClickFeedback_id, tag 31; tag 32, which
		/// follows it, is a float timing with no asset property.
		/// </summary>
		private UnityAsset _negativeClickFeedback;

		[JsonIgnore]
		public UnityAsset negativeClickFeedback
		{
			get {
				if (_IsPropertyDirty(_negativeClickFeedback, negativeClickFeedback_id)) {
					_negativeClickFeedback = GetDb<GameConfig>().GetUnityAssetById(negativeClickFeedback_id);
				}
				return _negativeClickFeedback;
			}
		}

		/// <summary>
		/// notificationsDialog caches the asset for notificationsDialog_id (tag 33); only its
		/// getter writes this field.
		/// </summary>
		private UnityAsset _notificationsDialog;

		[JsonIgnore]
		public UnityAsset notificationsDialog
		{
			get {
				if (_IsPropertyDirty(_notificationsDialog, notificationsDialog_id)) {
					_notificationsDialog = GetDb<GameConfig>().GetUnityAssetById(notificationsDialog_id);
				}
				return _notificationsDialog;
			}
		}

		/// <summary>
		/// Cache for outpostTroopSelectorDialog, keyed by outpostTroopSelectorDialog_id read from
		/// tag 34; the property is read-only.
		/// </summary>
		private UnityAsset _outpostTroopSelectorDialog;

		[JsonIgnore]
		public UnityAsset outpostTroopSelectorDialog
		{
			get {
				if (_IsPropertyDirty(_outpostTroopSelectorDialog, outpostTroopSelectorDialog_id)) {
					_outpostTroopSelectorDialog = GetDb<GameConfig>().GetUnityAssetById(outpostTroopSelectorDialog_id);
				}
				return _outpostTroopSelectorDialog;
			}
		}

		/// <summary>
		/// playerLevelUpDialog keeps the asset for playerLevelUpDialog_id, tag 35; a lookup happens
		/// only on a dirty result.
		/// </summary>
		private UnityAsset _playerLevelUpDialog;

		[JsonIgnore]
		public UnityAsset playerLevelUpDialog
		{
			get {
				if (_IsPropertyDirty(_playerLevelUpDialog, playerLevelUpDialog_id)) {
					_playerLevelUpDialog = GetDb<GameConfig>().GetUnityAssetById(playerLevelUpDialog_id);
				}
				return _playerLevelUpDialog;
			}
		}

		/// <summary>
		/// Cache for postBattle from postBattle_id (tag 36); the lookup result replaces the cache
		/// whenever the check returns true.
		/// </summary>
		private UnityAsset _postBattle;

		[JsonIgnore]
		public UnityAsset postBattle
		{
			get {
				if (_IsPropertyDirty(_postBattle, postBattle_id)) {
					_postBattle = GetDb<GameConfig>().GetUnityAssetById(postBattle_id);
				}
				return _postBattle;
			}
		}

		/// <summary>
		/// postBattleTroopView caches the lookup of postBattleTroopView_id, tag 37; JsonIgnore
		/// keeps the resolved asset out of JSON.
		/// </summary>
		private UnityAsset _postBattleTroopView;

		[JsonIgnore]
		public UnityAsset postBattleTroopView
		{
			get {
				if (_IsPropertyDirty(_postBattleTroopView, postBattleTroopView_id)) {
					_postBattleTroopView = GetDb<GameConfig>().GetUnityAssetById(postBattleTroopView_id);
				}
				return _postBattleTroopView;
			}
		}

		/// <summary>
		/// Cache for postBattleXPDialog, keyed by postBattleXPDialog_id from tag 38; no other
		/// member assigns it.
		/// </summary>
		private UnityAsset _postBattleXPDialog;

		[JsonIgnore]
		public UnityAsset postBattleXPDialog
		{
			get {
				if (_IsPropertyDirty(_postBattleXPDialog, postBattleXPDialog_id)) {
					_postBattleXPDialog = GetDb<GameConfig>().GetUnityAssetById(postBattleXPDialog_id);
				}
				return _postBattleXPDialog;
			}
		}

		/// <summary>
		/// postEventBattle resolves postEventBattle_id (tag 39) and holds the asset here; an empty
		/// id takes the same path as any other.
		/// </summary>
		private UnityAsset _postEventBattle;

		[JsonIgnore]
		public UnityAsset postEventBattle
		{
			get {
				if (_IsPropertyDirty(_postEventBattle, postEventBattle_id)) {
					_postEventBattle = GetDb<GameConfig>().GetUnityAssetById(postEventBattle_id);
				}
				return _postEventBattle;
			}
		}

		/// <summary>
		/// Cache for repairingOverlayUI from repairingOverlayUI_id, tag 40; it is refreshed only
		/// when _IsPropertyDirty reports true.
		/// </summary>
		private UnityAsset _repairingOverlayUI;

		[JsonIgnore]
		public UnityAsset repairingOverlayUI
		{
			get {
				if (_IsPropertyDirty(_repairingOverlayUI, repairingOverlayUI_id)) {
					_repairingOverlayUI = GetDb<GameConfig>().GetUnityAssetById(repairingOverlayUI_id);
				}
				return _repairingOverlayUI;
			}
		}

		/// <summary>
		/// reportOffenceDialog caches the asset for reportOffenceDialog_id (tag 41); tag 42, which
		/// follows it, is the resourceAnimation float.
		/// </summary>
		private UnityAsset _reportOffenceDialog;

		[JsonIgnore]
		public UnityAsset reportOffenceDialog
		{
			get {
				if (_IsPropertyDirty(_reportOffenceDialog, reportOffenceDialog_id)) {
					_reportOffenceDialog = GetDb<GameConfig>().GetUnityAssetById(reportOffenceDialog_id);
				}
				return _reportOffenceDialog;
			}
		}

		/// <summary>
		/// Cache for roleMemberSelectList, keyed by roleMemberSelectList_id read from tag 43; there
		/// is no setter, so the id field selects the asset.
		/// </summary>
		private UnityAsset _roleMemberSelectList;

		[JsonIgnore]
		public UnityAsset roleMemberSelectList
		{
			get {
				if (_IsPropertyDirty(_roleMemberSelectList, roleMemberSelectList_id)) {
					_roleMemberSelectList = GetDb<GameConfig>().GetUnityAssetById(roleMemberSelectList_id);
				}
				return _roleMemberSelectList;
			}
		}

		/// <summary>
		/// searchAllianceDialog keeps the lookup of searchAllianceDialog_id, tag 44; Write emits
		/// that id under the same number.
		/// </summary>
		private UnityAsset _searchAllianceDialog;

		[JsonIgnore]
		public UnityAsset searchAllianceDialog
		{
			get {
				if (_IsPropertyDirty(_searchAllianceDialog, searchAllianceDialog_id)) {
					_searchAllianceDialog = GetDb<GameConfig>().GetUnityAssetById(searchAllianceDialog_id);
				}
				return _searchAllianceDialog;
			}
		}

		/// <summary>
		/// Cache for settingsDialog from settingsDialog_id (tag 45); only the getter assigns this
		/// field.
		/// </summary>
		private UnityAsset _settingsDialog;

		[JsonIgnore]
		public UnityAsset settingsDialog
		{
			get {
				if (_IsPropertyDirty(_settingsDialog, settingsDialog_id)) {
					_settingsDialog = GetDb<GameConfig>().GetUnityAssetById(settingsDialog_id);
				}
				return _settingsDialog;
			}
		}

		/// <summary>
		/// shareReplayDialog caches the asset for shareReplayDialog_id, tag 46; reads reuse it
		/// while the dirty check returns false.
		/// </summary>
		private UnityAsset _shareReplayDialog;

		[JsonIgnore]
		public UnityAsset shareReplayDialog
		{
			get {
				if (_IsPropertyDirty(_shareReplayDialog, shareReplayDialog_id)) {
					_shareReplayDialog = GetDb<GameConfig>().GetUnityAssetById(shareReplayDialog_id);
				}
				return _shareReplayDialog;
			}
		}

		/// <summary>
		/// Cache for singleLeaderboardDialog, keyed by singleLeaderboardDialog_id from tag 47;
		/// JsonIgnore leaves only the id in JSON.
		/// </summary>
		private UnityAsset _singleLeaderboardDialog;

		[JsonIgnore]
		public UnityAsset singleLeaderboardDialog
		{
			get {
				if (_IsPropertyDirty(_singleLeaderboardDialog, singleLeaderboardDialog_id)) {
					_singleLeaderboardDialog = GetDb<GameConfig>().GetUnityAssetById(singleLeaderboardDialog_id);
				}
				return _singleLeaderboardDialog;
			}
		}

		/// <summary>
		/// spaceBridgeBackground resolves spaceBridgeBackground_id (tag 48) through
		/// GetDb&lt;GameConfig&gt;() and keeps the result here.
		/// </summary>
		private UnityAsset _spaceBridgeBackground;

		[JsonIgnore]
		public UnityAsset spaceBridgeBackground
		{
			get {
				if (_IsPropertyDirty(_spaceBridgeBackground, spaceBridgeBackground_id)) {
					_spaceBridgeBackground = GetDb<GameConfig>().GetUnityAssetById(spaceBridgeBackground_id);
				}
				return _spaceBridgeBackground;
			}
		}

		/// <summary>
		/// Cache for spaceBridgeDialog from spaceBridgeDialog_id, tag 49; each refresh overwrites
		/// the cache with the new lookup.
		/// </summary>
		private UnityAsset _spaceBridgeDialog;

		[JsonIgnore]
		public UnityAsset spaceBridgeDialog
		{
			get {
				if (_IsPropertyDirty(_spaceBridgeDialog, spaceBridgeDialog_id)) {
					_spaceBridgeDialog = GetDb<GameConfig>().GetUnityAssetById(spaceBridgeDialog_id);
				}
				return _spaceBridgeDialog;
			}
		}

		/// <summary>
		/// spaceBridgeOverlay caches the lookup of spaceBridgeOverlay_id (tag 50); the property is
		/// read-only.
		/// </summary>
		private UnityAsset _spaceBridgeOverlay;

		[JsonIgnore]
		public UnityAsset spaceBridgeOverlay
		{
			get {
				if (_IsPropertyDirty(_spaceBridgeOverlay, spaceBridgeOverlay_id)) {
					_spaceBridgeOverlay = GetDb<GameConfig>().GetUnityAssetById(spaceBridgeOverlay_id);
				}
				return _spaceBridgeOverlay;
			}
		}

		/// <summary>
		/// Cache for spaceBridgeReadyPrefab, keyed by spaceBridgeReadyPrefab_id read from tag 51;
		/// an unset id is not filtered out before the lookup.
		/// </summary>
		private UnityAsset _spaceBridgeReadyPrefab;

		[JsonIgnore]
		public UnityAsset spaceBridgeReadyPrefab
		{
			get {
				if (_IsPropertyDirty(_spaceBridgeReadyPrefab, spaceBridgeReadyPrefab_id)) {
					_spaceBridgeReadyPrefab = GetDb<GameConfig>().GetUnityAssetById(spaceBridgeReadyPrefab_id);
				}
				return _spaceBridgeReadyPrefab;
			}
		}

		/// <summary>
		/// statTooltipPrefab keeps the asset for statTooltipPrefab_id, tag 52; no member besides
		/// its getter writes it.
		/// </summary>
		private UnityAsset _statTooltipPrefab;

		[JsonIgnore]
		public UnityAsset statTooltipPrefab
		{
			get {
				if (_IsPropertyDirty(_statTooltipPrefab, statTooltipPrefab_id)) {
					_statTooltipPrefab = GetDb<GameConfig>().GetUnityAssetById(statTooltipPrefab_id);
				}
				return _statTooltipPrefab;
			}
		}

		/// <summary>
		/// Cache for teamScreenBackground from teamScreenBackground_id (tag 53); a new lookup runs
		/// only on a dirty result.
		/// </summary>
		private UnityAsset _teamScreenBackground;

		[JsonIgnore]
		public UnityAsset teamScreenBackground
		{
			get {
				if (_IsPropertyDirty(_teamScreenBackground, teamScreenBackground_id)) {
					_teamScreenBackground = GetDb<GameConfig>().GetUnityAssetById(teamScreenBackground_id);
				}
				return _teamScreenBackground;
			}
		}

		/// <summary>
		/// threeDimensionalViewGreyscaleMaterial caches the asset for
		/// threeDimensionalViewGreyscaleMaterial_id, tag 54; JsonIgnore keeps it out of JSON.
		/// </summary>
		private UnityAsset _threeDimensionalViewGreyscaleMaterial;

		[JsonIgnore]
		public UnityAsset threeDimensionalViewGreyscaleMaterial
		{
			get {
				if (_IsPropertyDirty(_threeDimensionalViewGreyscaleMaterial, threeDimensionalViewGreyscaleMaterial_id)) {
					_threeDimensionalViewGreyscaleMaterial = GetDb<GameConfig>().GetUnityAssetById(threeDimensionalViewGreyscaleMaterial_id);
				}
				return _threeDimensionalViewGreyscaleMaterial;
			}
		}

		/// <summary>
		/// Cache for threeDimensionalViewOverrideMaterial, keyed by
		/// threeDimensionalViewOverrideMaterial_id from tag 55; Write uses the same tag.
		/// </summary>
		private UnityAsset _threeDimensionalViewOverrideMaterial;

		[JsonIgnore]
		public UnityAsset threeDimensionalViewOverrideMaterial
		{
			get {
				if (_IsPropertyDirty(_threeDimensionalViewOverrideMaterial, threeDimensionalViewOverrideMaterial_id)) {
					_threeDimensionalViewOverrideMaterial = GetDb<GameConfig>().GetUnityAssetById(threeDimensionalViewOverrideMaterial_id);
				}
				return _threeDimensionalViewOverrideMaterial;
			}
		}

		/// <summary>
		/// timeLimitedBundleDialog resolves timeLimitedBundleDialog_id (tag 56) and holds the asset
		/// until the dirty check fires again.
		/// </summary>
		private UnityAsset _timeLimitedBundleDialog;

		[JsonIgnore]
		public UnityAsset timeLimitedBundleDialog
		{
			get {
				if (_IsPropertyDirty(_timeLimitedBundleDialog, timeLimitedBundleDialog_id)) {
					_timeLimitedBundleDialog = GetDb<GameConfig>().GetUnityAssetById(timeLimitedBundleDialog_id);
				}
				return _timeLimitedBundleDialog;
			}
		}

		/// <summary>
		/// Cache for timeLimitedBundleShopItem from timeLimitedBundleShopItem_id, tag 57; there is
		/// no setter.
		/// </summary>
		private UnityAsset _timeLimitedBundleShopItem;

		[JsonIgnore]
		public UnityAsset timeLimitedBundleShopItem
		{
			get {
				if (_IsPropertyDirty(_timeLimitedBundleShopItem, timeLimitedBundleShopItem_id)) {
					_timeLimitedBundleShopItem = GetDb<GameConfig>().GetUnityAssetById(timeLimitedBundleShopItem_id);
				}
				return _timeLimitedBundleShopItem;
			}
		}

		/// <summary>
		/// timeLimitedChestShopItem caches the lookup of timeLimitedChestShopItem_id (tag 58); only
		/// the getter assigns it.
		/// </summary>
		private UnityAsset _timeLimitedChestShopItem;

		[JsonIgnore]
		public UnityAsset timeLimitedChestShopItem
		{
			get {
				if (_IsPropertyDirty(_timeLimitedChestShopItem, timeLimitedChestShopItem_id)) {
					_timeLimitedChestShopItem = GetDb<GameConfig>().GetUnityAssetById(timeLimitedChestShopItem_id);
				}
				return _timeLimitedChestShopItem;
			}
		}

		/// <summary>
		/// Cache for troopDetailDialogPrefab, keyed by troopDetailDialogPrefab_id read from tag 59;
		/// the lookup result replaces whatever was cached.
		/// </summary>
		private UnityAsset _troopDetailDialogPrefab;

		[JsonIgnore]
		public UnityAsset troopDetailDialogPrefab
		{
			get {
				if (_IsPropertyDirty(_troopDetailDialogPrefab, troopDetailDialogPrefab_id)) {
					_troopDetailDialogPrefab = GetDb<GameConfig>().GetUnityAssetById(troopDetailDialogPrefab_id);
				}
				return _troopDetailDialogPrefab;
			}
		}

		/// <summary>
		/// troopEntranceVisualiser keeps the asset for troopEntranceVisualiser_id, tag 60; an empty
		/// id still reaches the lookup when flagged dirty.
		/// </summary>
		private UnityAsset _troopEntranceVisualiser;

		[JsonIgnore]
		public UnityAsset troopEntranceVisualiser
		{
			get {
				if (_IsPropertyDirty(_troopEntranceVisualiser, troopEntranceVisualiser_id)) {
					_troopEntranceVisualiser = GetDb<GameConfig>().GetUnityAssetById(troopEntranceVisualiser_id);
				}
				return _troopEntranceVisualiser;
			}
		}

		/// <summary>
		/// Cache for troopInfoDialog from troopInfoDialog_id (tag 61); reads reuse it while
		/// _IsPropertyDirty returns false.
		/// </summary>
		private UnityAsset _troopInfoDialog;

		[JsonIgnore]
		public UnityAsset troopInfoDialog
		{
			get {
				if (_IsPropertyDirty(_troopInfoDialog, troopInfoDialog_id)) {
					_troopInfoDialog = GetDb<GameConfig>().GetUnityAssetById(troopInfoDialog_id);
				}
				return _troopInfoDialog;
			}
		}

		/// <summary>
		/// troopOutpostOverlayUI caches the asset for troopOutpostOverlayUI_id, tag 62; JsonIgnore
		/// leaves only the id in serialized JSON.
		/// </summary>
		private UnityAsset _troopOutpostOverlayUI;

		[JsonIgnore]
		public UnityAsset troopOutpostOverlayUI
		{
			get {
				if (_IsPropertyDirty(_troopOutpostOverlayUI, troopOutpostOverlayUI_id)) {
					_troopOutpostOverlayUI = GetDb<GameConfig>().GetUnityAssetById(troopOutpostOverlayUI_id);
				}
				return _troopOutpostOverlayUI;
			}
		}

		/// <summary>
		/// Cache for troopSelectDialog, keyed by troopSelectDialog_id from tag 63; it is distinct
		/// from TroopSelectViewPrefab, which uses tag 1.
		/// </summary>
		private UnityAsset _troopSelectDialog;

		[JsonIgnore]
		public UnityAsset troopSelectDialog
		{
			get {
				if (_IsPropertyDirty(_troopSelectDialog, troopSelectDialog_id)) {
					_troopSelectDialog = GetDb<GameConfig>().GetUnityAssetById(troopSelectDialog_id);
				}
				return _troopSelectDialog;
			}
		}

		/// <summary>
		/// troopTargetOverlay resolves troopTargetOverlay_id (tag 64) and keeps the asset here; no
		/// other member writes it.
		/// </summary>
		private UnityAsset _troopTargetOverlay;

		[JsonIgnore]
		public UnityAsset troopTargetOverlay
		{
			get {
				if (_IsPropertyDirty(_troopTargetOverlay, troopTargetOverlay_id)) {
					_troopTargetOverlay = GetDb<GameConfig>().GetUnityAssetById(troopTargetOverlay_id);
				}
				return _troopTargetOverlay;
			}
		}

		/// <summary>
		/// Cache for troopUiAnimator from troopUiAnimator_id, tag 65; the property is read-only, so
		/// the id field selects the asset.
		/// </summary>
		private UnityAsset _troopUiAnimator;

		[JsonIgnore]
		public UnityAsset troopUiAnimator
		{
			get {
				if (_IsPropertyDirty(_troopUiAnimator, troopUiAnimator_id)) {
					_troopUiAnimator = GetDb<GameConfig>().GetUnityAssetById(troopUiAnimator_id);
				}
				return _troopUiAnimator;
			}
		}

		/// <summary>
		/// troopUpgradedDialog caches the lookup of troopUpgradedDialog_id (tag 66); a refresh
		/// happens only on a dirty result.
		/// </summary>
		private UnityAsset _troopUpgradedDialog;

		[JsonIgnore]
		public UnityAsset troopUpgradedDialog
		{
			get {
				if (_IsPropertyDirty(_troopUpgradedDialog, troopUpgradedDialog_id)) {
					_troopUpgradedDialog = GetDb<GameConfig>().GetUnityAssetById(troopUpgradedDialog_id);
				}
				return _troopUpgradedDialog;
			}
		}

		/// <summary>
		/// Cache for underconstructionOverlayUI, keyed by underconstructionOverlayUI_id read from
		/// tag 67; Write emits that id under the same number.
		/// </summary>
		private UnityAsset _underconstructionOverlayUI;

		[JsonIgnore]
		public UnityAsset underconstructionOverlayUI
		{
			get {
				if (_IsPropertyDirty(_underconstructionOverlayUI, underconstructionOverlayUI_id)) {
					_underconstructionOverlayUI = GetDb<GameConfig>().GetUnityAssetById(underconstructionOverlayUI_id);
				}
				return _underconstructionOverlayUI;
			}
		}

		/// <summary>
		/// upgradeOverlayUI keeps the asset for upgradeOverlayUI_id, tag 68; each refresh
		/// overwrites the cache.
		/// </summary>
		private UnityAsset _upgradeOverlayUI;

		[JsonIgnore]
		public UnityAsset upgradeOverlayUI
		{
			get {
				if (_IsPropertyDirty(_upgradeOverlayUI, upgradeOverlayUI_id)) {
					_upgradeOverlayUI = GetDb<GameConfig>().GetUnityAssetById(upgradeOverlayUI_id);
				}
				return _upgradeOverlayUI;
			}
		}

		/// <summary>
		/// Cache for upgradeWeaponDialog from upgradeWeaponDialog_id (tag 69); JsonIgnore keeps the
		/// resolved asset out of JSON.
		/// </summary>
		private UnityAsset _upgradeWeaponDialog;

		[JsonIgnore]
		public UnityAsset upgradeWeaponDialog
		{
			get {
				if (_IsPropertyDirty(_upgradeWeaponDialog, upgradeWeaponDialog_id)) {
					_upgradeWeaponDialog = GetDb<GameConfig>().GetUnityAssetById(upgradeWeaponDialog_id);
				}
				return _upgradeWeaponDialog;
			}
		}

		/// <summary>
		/// variantSelectionDialog caches the asset for variantSelectionDialog_id, tag 70; only its
		/// getter assigns this field.
		/// </summary>
		private UnityAsset _variantSelectionDialog;

		[JsonIgnore]
		public UnityAsset variantSelectionDialog
		{
			get {
				if (_IsPropertyDirty(_variantSelectionDialog, variantSelectionDialog_id)) {
					_variantSelectionDialog = GetDb<GameConfig>().GetUnityAssetById(variantSelectionDialog_id);
				}
				return _variantSelectionDialog;
			}
		}

		/// <summary>
		/// Cache for visitHud, keyed by visitHud_id from tag 71; an unset id is passed to the
		/// lookup like any other.
		/// </summary>
		private UnityAsset _visitHud;

		[JsonIgnore]
		public UnityAsset visitHud
		{
			get {
				if (_IsPropertyDirty(_visitHud, visitHud_id)) {
					_visitHud = GetDb<GameConfig>().GetUnityAssetById(visitHud_id);
				}
				return _visitHud;
			}
		}

		/// <summary>
		/// waitingJoinAllianceDialog resolves waitingJoinAllianceDialog_id, the last tag at 72, and
		/// keeps the asset until the dirty check fires.
		/// </summary>
		private UnityAsset _waitingJoinAllianceDialog;

		[JsonIgnore]
		public UnityAsset waitingJoinAllianceDialog
		{
			get {
				if (_IsPropertyDirty(_waitingJoinAllianceDialog, waitingJoinAllianceDialog_id)) {
					_waitingJoinAllianceDialog = GetDb<GameConfig>().GetUnityAssetById(waitingJoinAllianceDialog_id);
				}
				return _waitingJoinAllianceDialog;
			}
		}

		public UiConfig()
		{
		}

		/// <summary>
		/// Handles one tag per call, and each case overwrites a single field, so if a tag arrives
		/// twice the later value replaces the earlier one.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: TroopSelectViewPrefab_id
				case 1: {
					this.TroopSelectViewPrefab_id = _input.ReadString();
					break;
				}
				// field: activateCombinerSelectorDialog_id
				case 2: {
					this.activateCombinerSelectorDialog_id = _input.ReadString();
					break;
				}
				// field: alertToast_id
				case 3: {
					this.alertToast_id = _input.ReadString();
					break;
				}
				// field: allianceButtonRequirement
				case 4: {
					// Tag 4 passes the stream to RequirementTemplate.ReadAndCreate, and the new
					// template replaces any earlier one instead of being merged into it.
					this.allianceButtonRequirement = RequirementTemplate.ReadAndCreate(_input);
					break;
				}
				// field: allianceLeaderboardDialog_id
				case 5: {
					this.allianceLeaderboardDialog_id = _input.ReadString();
					break;
				}
				// field: allianceProfileDialog_id
				case 6: {
					this.allianceProfileDialog_id = _input.ReadString();
					break;
				}
				// field: battleLogDialog_id
				case 7: {
					this.battleLogDialog_id = _input.ReadString();
					break;
				}
				// field: battleStoneRequirementDialog_id
				case 8: {
					this.battleStoneRequirementDialog_id = _input.ReadString();
					break;
				}
				// field: blacksmithOverlay_id
				case 9: {
					this.blacksmithOverlay_id = _input.ReadString();
					break;
				}
				// field: bundleHUDRefreshTimeInSeconds
				case 10: {
					// Tags 10, 11, 32 and 42 are read as floats; tags 4 and 12 are objects, and
					// every other tag up to 72 is read as a string.
					this.bundleHUDRefreshTimeInSeconds = _input.ReadFloat();
					break;
				}
				// field: bundleHUDSwitchTimeInSeconds
				case 11: {
					this.bundleHUDSwitchTimeInSeconds = _input.ReadFloat();
					break;
				}
				// field: canvasHudConfig
				case 12: {
					this.canvasHudConfig = (CanvasHudConfig)_input.ReadObject(typeof(CanvasHudConfig));
					break;
				}
				// field: changeNameDialog_id
				case 13: {
					this.changeNameDialog_id = _input.ReadString();
					break;
				}
				// field: chargeBuildingOverlayUI_id
				case 14: {
					this.chargeBuildingOverlayUI_id = _input.ReadString();
					break;
				}
				// field: chatRequestJoinUI_id
				case 15: {
					this.chatRequestJoinUI_id = _input.ReadString();
					break;
				}
				// field: chestIcon_id
				case 16: {
					this.chestIcon_id = _input.ReadString();
					break;
				}
				// field: combinerDetailDialogPrefab_id
				case 17: {
					this.combinerDetailDialogPrefab_id = _input.ReadString();
					break;
				}
				// field: combinerEntranceVisualiser_id
				case 18: {
					this.combinerEntranceVisualiser_id = _input.ReadString();
					break;
				}
				// field: combinerLabBackground_id
				case 19: {
					this.combinerLabBackground_id = _input.ReadString();
					break;
				}
				// field: combinerLabDialog_id
				case 20: {
					this.combinerLabDialog_id = _input.ReadString();
					break;
				}
				// field: combinerUpgradeDialog_id
				case 21: {
					this.combinerUpgradeDialog_id = _input.ReadString();
					break;
				}
				// field: defaultTooltipPrefab_id
				case 22: {
					this.defaultTooltipPrefab_id = _input.ReadString();
					break;
				}
				// field: diamondConfirmDialog_id
				case 23: {
					this.diamondConfirmDialog_id = _input.ReadString();
					break;
				}
				// field: faqCategoryDialog_id
				case 24: {
					this.faqCategoryDialog_id = _input.ReadString();
					break;
				}
				// field: findAllianceDialog_id
				case 25: {
					this.findAllianceDialog_id = _input.ReadString();
					break;
				}
				// field: hubDialog_id
				case 26: {
					this.hubDialog_id = _input.ReadString();
					break;
				}
				// field: imageResourceRequirementDialog_id
				case 27: {
					this.imageResourceRequirementDialog_id = _input.ReadString();
					break;
				}
				// field: joinAllianceDialog_id
				case 28: {
					this.joinAllianceDialog_id = _input.ReadString();
					break;
				}
				// field: messageEntryDialog_id
				case 29: {
					this.messageEntryDialog_id = _input.ReadString();
					break;
				}
				// field: nameYourVillageDialog_id
				case 30: {
					this.nameYourVillageDialog_id = _input.ReadString();
					break;
				}
				// field: negativeClickFeedback_id
				case 31: {
					this.negativeClickFeedback_id = _input.ReadString();
					break;
				}
				// field: newsfeedHUDSwitchTimeInSeconds
				case 32: {
					this.newsfeedHUDSwitchTimeInSeconds = _input.ReadFloat();
					break;
				}
				// field: notificationsDialog_id
				case 33: {
					this.notificationsDialog_id = _input.ReadString();
					break;
				}
				// field: outpostTroopSelectorDialog_id
				case 34: {
					this.outpostTroopSelectorDialog_id = _input.ReadString();
					break;
				}
				// field: playerLevelUpDialog_id
				case 35: {
					this.playerLevelUpDialog_id = _input.ReadString();
					break;
				}
				// field: postBattle_id
				case 36: {
					this.postBattle_id = _input.ReadString();
					break;
				}
				// field: postBattleTroopView_id
				case 37: {
					this.postBattleTroopView_id = _input.ReadString();
					break;
				}
				// field: postBattleXPDialog_id
				case 38: {
					this.postBattleXPDialog_id = _input.ReadString();
					break;
				}
				// field: postEventBattle_id
				case 39: {
					this.postEventBattle_id = _input.ReadString();
					break;
				}
				// field: repairingOverlayUI_id
				case 40: {
					this.repairingOverlayUI_id = _input.ReadString();
					break;
				}
				// field: reportOffenceDialog_id
				case 41: {
					this.reportOffenceDialog_id = _input.ReadString();
					break;
				}
				// field: resourceAnimation
				case 42: {
					this.resourceAnimation = _input.ReadFloat();
					break;
				}
				// field: roleMemberSelectList_id
				case 43: {
					this.roleMemberSelectList_id = _input.ReadString();
					break;
				}
				// field: searchAllianceDialog_id
				case 44: {
					this.searchAllianceDialog_id = _input.ReadString();
					break;
				}
				// field: settingsDialog_id
				case 45: {
					this.settingsDialog_id = _input.ReadString();
					break;
				}
				// field: shareReplayDialog_id
				case 46: {
					this.shareReplayDialog_id = _input.ReadString();
					break;
				}
				// field: singleLeaderboardDialog_id
				case 47: {
					this.singleLeaderboardDialog_id = _input.ReadString();
					break;
				}
				// field: spaceBridgeBackground_id
				case 48: {
					this.spaceBridgeBackground_id = _input.ReadString();
					break;
				}
				// field: spaceBridgeDialog_id
				case 49: {
					this.spaceBridgeDialog_id = _input.ReadString();
					break;
				}
				// field: spaceBridgeOverlay_id
				case 50: {
					this.spaceBridgeOverlay_id = _input.ReadString();
					break;
				}
				// field: spaceBridgeReadyPrefab_id
				case 51: {
					this.spaceBridgeReadyPrefab_id = _input.ReadString();
					break;
				}
				// field: statTooltipPrefab_id
				case 52: {
					this.statTooltipPrefab_id = _input.ReadString();
					break;
				}
				// field: teamScreenBackground_id
				case 53: {
					this.teamScreenBackground_id = _input.ReadString();
					break;
				}
				// field: threeDimensionalViewGreyscaleMaterial_id
				case 54: {
					this.threeDimensionalViewGreyscaleMaterial_id = _input.ReadString();
					break;
				}
				// field: threeDimensionalViewOverrideMaterial_id
				case 55: {
					this.threeDimensionalViewOverrideMaterial_id = _input.ReadString();
					break;
				}
				// field: timeLimitedBundleDialog_id
				case 56: {
					this.timeLimitedBundleDialog_id = _input.ReadString();
					break;
				}
				// field: timeLimitedBundleShopItem_id
				case 57: {
					this.timeLimitedBundleShopItem_id = _input.ReadString();
					break;
				}
				// field: timeLimitedChestShopItem_id
				case 58: {
					this.timeLimitedChestShopItem_id = _input.ReadString();
					break;
				}
				// field: troopDetailDialogPrefab_id
				case 59: {
					this.troopDetailDialogPrefab_id = _input.ReadString();
					break;
				}
				// field: troopEntranceVisualiser_id
				case 60: {
					this.troopEntranceVisualiser_id = _input.ReadString();
					break;
				}
				// field: troopInfoDialog_id
				case 61: {
					this.troopInfoDialog_id = _input.ReadString();
					break;
				}
				// field: troopOutpostOverlayUI_id
				case 62: {
					this.troopOutpostOverlayUI_id = _input.ReadString();
					break;
				}
				// field: troopSelectDialog_id
				case 63: {
					this.troopSelectDialog_id = _input.ReadString();
					break;
				}
				// field: troopTargetOverlay_id
				case 64: {
					this.troopTargetOverlay_id = _input.ReadString();
					break;
				}
				// field: troopUiAnimator_id
				case 65: {
					this.troopUiAnimator_id = _input.ReadString();
					break;
				}
				// field: troopUpgradedDialog_id
				case 66: {
					this.troopUpgradedDialog_id = _input.ReadString();
					break;
				}
				// field: underconstructionOverlayUI_id
				case 67: {
					this.underconstructionOverlayUI_id = _input.ReadString();
					break;
				}
				// field: upgradeOverlayUI_id
				case 68: {
					this.upgradeOverlayUI_id = _input.ReadString();
					break;
				}
				// field: upgradeWeaponDialog_id
				case 69: {
					this.upgradeWeaponDialog_id = _input.ReadString();
					break;
				}
				// field: variantSelectionDialog_id
				case 70: {
					this.variantSelectionDialog_id = _input.ReadString();
					break;
				}
				// field: visitHud_id
				case 71: {
					this.visitHud_id = _input.ReadString();
					break;
				}
				// field: waitingJoinAllianceDialog_id
				case 72: {
					this.waitingJoinAllianceDialog_id = _input.ReadString();
					break;
				}
				// Unknown tags are skipped rather than rejected, so data carrying tags above 72
				// still loads into the known fields.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Emits tags in ascending order from 1 to 72, each only when it holds a non-default value;
		/// the numbers must stay the same as in ReadKey, or reading the output back would put
		/// values into the wrong fields.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			// IsNullOrEmpty drops both null and "", so either one reads back as the "" field
			// default.
			if (!string.IsNullOrEmpty(this.TroopSelectViewPrefab_id)) {
				_output.Write(1, this.TroopSelectViewPrefab_id);
			}
			if (!string.IsNullOrEmpty(this.activateCombinerSelectorDialog_id)) {
				_output.Write(2, this.activateCombinerSelectorDialog_id);
			}
			if (!string.IsNullOrEmpty(this.alertToast_id)) {
				_output.Write(3, this.alertToast_id);
			}
			// A null template is not written, and because ReadKey then never sees tag 4, the field
			// reads back as null.
			if (this.allianceButtonRequirement != null) {
				_output.Write(4, this.allianceButtonRequirement);
			}
			if (!string.IsNullOrEmpty(this.allianceLeaderboardDialog_id)) {
				_output.Write(5, this.allianceLeaderboardDialog_id);
			}
			if (!string.IsNullOrEmpty(this.allianceProfileDialog_id)) {
				_output.Write(6, this.allianceProfileDialog_id);
			}
			if (!string.IsNullOrEmpty(this.battleLogDialog_id)) {
				_output.Write(7, this.battleLogDialog_id);
			}
			if (!string.IsNullOrEmpty(this.battleStoneRequirementDialog_id)) {
				_output.Write(8, this.battleStoneRequirementDialog_id);
			}
			if (!string.IsNullOrEmpty(this.blacksmithOverlay_id)) {
				_output.Write(9, this.blacksmithOverlay_id);
			}
			// For example, bundleHUDRefreshTimeInSeconds = 2.5 writes tag 10, while 0 writes
			// nothing and reads back as 0.
			if (this.bundleHUDRefreshTimeInSeconds != 0) {
				_output.Write(10, this.bundleHUDRefreshTimeInSeconds);
			}
			if (this.bundleHUDSwitchTimeInSeconds != 0) {
				_output.Write(11, this.bundleHUDSwitchTimeInSeconds);
			}
			// Like tag 4, the HUD config is written only when non-null.
			if (this.canvasHudConfig != null) {
				_output.Write(12, this.canvasHudConfig);
			}
			if (!string.IsNullOrEmpty(this.changeNameDialog_id)) {
				_output.Write(13, this.changeNameDialog_id);
			}
			if (!string.IsNullOrEmpty(this.chargeBuildingOverlayUI_id)) {
				_output.Write(14, this.chargeBuildingOverlayUI_id);
			}
			if (!string.IsNullOrEmpty(this.chatRequestJoinUI_id)) {
				_output.Write(15, this.chatRequestJoinUI_id);
			}
			if (!string.IsNullOrEmpty(this.chestIcon_id)) {
				_output.Write(16, this.chestIcon_id);
			}
			if (!string.IsNullOrEmpty(this.combinerDetailDialogPrefab_id)) {
				_output.Write(17, this.combinerDetailDialogPrefab_id);
			}
			if (!string.IsNullOrEmpty(this.combinerEntranceVisualiser_id)) {
				_output.Write(18, this.combinerEntranceVisualiser_id);
			}
			if (!string.IsNullOrEmpty(this.combinerLabBackground_id)) {
				_output.Write(19, this.combinerLabBackground_id);
			}
			if (!string.IsNullOrEmpty(this.combinerLabDialog_id)) {
				_output.Write(20, this.combinerLabDialog_id);
			}
			if (!string.IsNullOrEmpty(this.combinerUpgradeDialog_id)) {
				_output.Write(21, this.combinerUpgradeDialog_id);
			}
			if (!string.IsNullOrEmpty(this.defaultTooltipPrefab_id)) {
				_output.Write(22, this.defaultTooltipPrefab_id);
			}
			if (!string.IsNullOrEmpty(this.diamondConfirmDialog_id)) {
				_output.Write(23, this.diamondConfirmDialog_id);
			}
			if (!string.IsNullOrEmpty(this.faqCategoryDialog_id)) {
				_output.Write(24, this.faqCategoryDialog_id);
			}
			if (!string.IsNullOrEmpty(this.findAllianceDialog_id)) {
				_output.Write(25, this.findAllianceDialog_id);
			}
			if (!string.IsNullOrEmpty(this.hubDialog_id)) {
				_output.Write(26, this.hubDialog_id);
			}
			if (!string.IsNullOrEmpty(this.imageResourceRequirementDialog_id)) {
				_output.Write(27, this.imageResourceRequirementDialog_id);
			}
			if (!string.IsNullOrEmpty(this.joinAllianceDialog_id)) {
				_output.Write(28, this.joinAllianceDialog_id);
			}
			if (!string.IsNullOrEmpty(this.messageEntryDialog_id)) {
				_output.Write(29, this.messageEntryDialog_id);
			}
			if (!string.IsNullOrEmpty(this.nameYourVillageDialog_id)) {
				_output.Write(30, this.nameYourVillageDialog_id);
			}
			if (!string.IsNullOrEmpty(this.negativeClickFeedback_id)) {
				_output.Write(31, this.negativeClickFeedback_id);
			}
			if (this.newsfeedHUDSwitchTimeInSeconds != 0) {
				_output.Write(32, this.newsfeedHUDSwitchTimeInSeconds);
			}
			if (!string.IsNullOrEmpty(this.notificationsDialog_id)) {
				_output.Write(33, this.notificationsDialog_id);
			}
			if (!string.IsNullOrEmpty(this.outpostTroopSelectorDialog_id)) {
				_output.Write(34, this.outpostTroopSelectorDialog_id);
			}
			if (!string.IsNullOrEmpty(this.playerLevelUpDialog_id)) {
				_output.Write(35, this.playerLevelUpDialog_id);
			}
			if (!string.IsNullOrEmpty(this.postBattle_id)) {
				_output.Write(36, this.postBattle_id);
			}
			if (!string.IsNullOrEmpty(this.postBattleTroopView_id)) {
				_output.Write(37, this.postBattleTroopView_id);
			}
			if (!string.IsNullOrEmpty(this.postBattleXPDialog_id)) {
				_output.Write(38, this.postBattleXPDialog_id);
			}
			if (!string.IsNullOrEmpty(this.postEventBattle_id)) {
				_output.Write(39, this.postEventBattle_id);
			}
			if (!string.IsNullOrEmpty(this.repairingOverlayUI_id)) {
				_output.Write(40, this.repairingOverlayUI_id);
			}
			if (!string.IsNullOrEmpty(this.reportOffenceDialog_id)) {
				_output.Write(41, this.reportOffenceDialog_id);
			}
			// NaN compares unequal to 0, so a NaN resourceAnimation is still written under tag 42.
			if (this.resourceAnimation != 0) {
				_output.Write(42, this.resourceAnimation);
			}
			if (!string.IsNullOrEmpty(this.roleMemberSelectList_id)) {
				_output.Write(43, this.roleMemberSelectList_id);
			}
			if (!string.IsNullOrEmpty(this.searchAllianceDialog_id)) {
				_output.Write(44, this.searchAllianceDialog_id);
			}
			if (!string.IsNullOrEmpty(this.settingsDialog_id)) {
				_output.Write(45, this.settingsDialog_id);
			}
			if (!string.IsNullOrEmpty(this.shareReplayDialog_id)) {
				_output.Write(46, this.shareReplayDialog_id);
			}
			if (!string.IsNullOrEmpty(this.singleLeaderboardDialog_id)) {
				_output.Write(47, this.singleLeaderboardDialog_id);
			}
			if (!string.IsNullOrEmpty(this.spaceBridgeBackground_id)) {
				_output.Write(48, this.spaceBridgeBackground_id);
			}
			if (!string.IsNullOrEmpty(this.spaceBridgeDialog_id)) {
				_output.Write(49, this.spaceBridgeDialog_id);
			}
			if (!string.IsNullOrEmpty(this.spaceBridgeOverlay_id)) {
				_output.Write(50, this.spaceBridgeOverlay_id);
			}
			if (!string.IsNullOrEmpty(this.spaceBridgeReadyPrefab_id)) {
				_output.Write(51, this.spaceBridgeReadyPrefab_id);
			}
			if (!string.IsNullOrEmpty(this.statTooltipPrefab_id)) {
				_output.Write(52, this.statTooltipPrefab_id);
			}
			if (!string.IsNullOrEmpty(this.teamScreenBackground_id)) {
				_output.Write(53, this.teamScreenBackground_id);
			}
			if (!string.IsNullOrEmpty(this.threeDimensionalViewGreyscaleMaterial_id)) {
				_output.Write(54, this.threeDimensionalViewGreyscaleMaterial_id);
			}
			if (!string.IsNullOrEmpty(this.threeDimensionalViewOverrideMaterial_id)) {
				_output.Write(55, this.threeDimensionalViewOverrideMaterial_id);
			}
			if (!string.IsNullOrEmpty(this.timeLimitedBundleDialog_id)) {
				_output.Write(56, this.timeLimitedBundleDialog_id);
			}
			if (!string.IsNullOrEmpty(this.timeLimitedBundleShopItem_id)) {
				_output.Write(57, this.timeLimitedBundleShopItem_id);
			}
			if (!string.IsNullOrEmpty(this.timeLimitedChestShopItem_id)) {
				_output.Write(58, this.timeLimitedChestShopItem_id);
			}
			if (!string.IsNullOrEmpty(this.troopDetailDialogPrefab_id)) {
				_output.Write(59, this.troopDetailDialogPrefab_id);
			}
			if (!string.IsNullOrEmpty(this.troopEntranceVisualiser_id)) {
				_output.Write(60, this.troopEntranceVisualiser_id);
			}
			if (!string.IsNullOrEmpty(this.troopInfoDialog_id)) {
				_output.Write(61, this.troopInfoDialog_id);
			}
			if (!string.IsNullOrEmpty(this.troopOutpostOverlayUI_id)) {
				_output.Write(62, this.troopOutpostOverlayUI_id);
			}
			if (!string.IsNullOrEmpty(this.troopSelectDialog_id)) {
				_output.Write(63, this.troopSelectDialog_id);
			}
			if (!string.IsNullOrEmpty(this.troopTargetOverlay_id)) {
				_output.Write(64, this.troopTargetOverlay_id);
			}
			if (!string.IsNullOrEmpty(this.troopUiAnimator_id)) {
				_output.Write(65, this.troopUiAnimator_id);
			}
			if (!string.IsNullOrEmpty(this.troopUpgradedDialog_id)) {
				_output.Write(66, this.troopUpgradedDialog_id);
			}
			if (!string.IsNullOrEmpty(this.underconstructionOverlayUI_id)) {
				_output.Write(67, this.underconstructionOverlayUI_id);
			}
			if (!string.IsNullOrEmpty(this.upgradeOverlayUI_id)) {
				_output.Write(68, this.upgradeOverlayUI_id);
			}
			if (!string.IsNullOrEmpty(this.upgradeWeaponDialog_id)) {
				_output.Write(69, this.upgradeWeaponDialog_id);
			}
			if (!string.IsNullOrEmpty(this.variantSelectionDialog_id)) {
				_output.Write(70, this.variantSelectionDialog_id);
			}
			if (!string.IsNullOrEmpty(this.visitHud_id)) {
				_output.Write(71, this.visitHud_id);
			}
			if (!string.IsNullOrEmpty(this.waitingJoinAllianceDialog_id)) {
				_output.Write(72, this.waitingJoinAllianceDialog_id);
			}
		}
	}
}
