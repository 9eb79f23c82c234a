/*
 * Packs one request envelope into keyed fields and unpacks it again. Keys 1 to 5 carry id, type,
 * timestamp and two Resource arrays; keys 6 to 103 each carry one optional request object,
 * numbered in the order the fields are declared. ReadKey sets only the field whose key arrives,
 * and Write sends every field that differs from its default, in ascending key order. Nothing here
 * checks that type matches the filled slot or limits how many slots are set at once.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.commands
{
	/// <summary>
	/// Key numbers are each field's identity in the encoded form and appear twice: once as a case
	/// in ReadKey and once as the first argument to Write. For example, reqSync is case 68 and
	/// Write(68, ...). Renaming a field changes nothing in the encoding, but changing a number on
	/// only one side sends the value to another slot or into the default case.
	/// </summary>
	public class WolfServiceReq : RakshaItem {

		// Members
		public string id = "";
		/// <summary>
		/// default(ReqRepType) is 0 whatever members the enum names, so a type of 0 is never
		/// written and a missing key 2 also leaves 0; the two cases read the same.
		/// </summary>
		public ReqRepType type;
		/// <summary>
		/// 0 means unset here: Write leaves it out and ReadKey leaves it at 0 when key 3 is
		/// missing, so a real timestamp of 0 and no timestamp look alike.
		/// </summary>
		public long timestamp;
		/// <summary>
		/// preResources (key 4) and postResources (key 5) hold the same element type, so only the
		/// key decides which list a reader fills. Both start empty instead of null, so code reading
		/// them after a message without keys 4 and 5 gets Length 0.
		/// </summary>
		public Resource[] preResources = new Resource[0];
		public Resource[] postResources = new Resource[0];
		/// <summary>
		/// Every field from here to startBuilding is one optional request object, null until its
		/// key arrives. Keys run 6 to 103 in declaration order, for example abdicate 6, poll 55 and
		/// startBuilding 103, while the header fields above take 1 to 5.
		/// </summary>
		public ReqAbdicate abdicate;
		public ReqActivateCombinerLab activateCombinerLab;
		public ReqAlliancePointsEventLeaderboard alliancePointsEventLeaderboard;
		public ReqApproveMembership approveMembership;
		public ReqAssignTroopToBuilding assignTroopToBuilding;
		public ReqAttackContestNode attackContestNode;
		public ReqBuyResource buyResource;
		public ReqCancelMembership cancelMembership;
		public ReqChangeRole changeRole;
		public ReqChargeBuilding chargeBuilding;
		public ReqCheckOrderDropping checkOrderDropping;
		public ReqClaimMembership claimMembership;
		public ReqClaimTutorialGift claimTutorialGift;
		public ReqCompleteQuest completeQuest;
		public ReqConfirmFaction confirmFaction;
		public ReqConsumeInventory consumeInventory;
		public ReqConsumePurchase consumePurchase;
		public ReqContributeToAllianceProject contributeToAllianceProject;
		/// <summary>
		/// The field name and its type name differ here: contributionLeaderboard is key 24 and
		/// holds a ReqPointsEventContributionLeaderboard, which is also the type case 24 asks
		/// ReadObject for. The type, not the name, is what must agree between the field and its
		/// case.
		/// </summary>
		public ReqPointsEventContributionLeaderboard contributionLeaderboard;
		public ReqCreateAlliance createAlliance;
		public ReqEditVillage editVillage;
		public ReqFindPlayerToAttack findPlayerToAttack;
		public ReqFinishBuilding finishBuilding;
		public ReqFinishLevelUpCombiner finishLevelUpCombiner;
		public ReqFinishRankUpCombiner finishRankUpCombiner;
		public ReqFinishTroopStage finishTroopStage;
		public ReqFreeTopup freeTopup;
		public ReqGetAllianceMembers getAllianceMembers;
		public ReqGetAllianceProjects getAllianceProjects;
		public ReqGetAllianceRecommendations getAllianceRecommendations;
		public ReqGetChat getChat;
		public ReqGetWarProgress getWarProgress;
		public ReqHarvestResource harvestResource;
		public ReqHarvestStones harvestStones;
		public ReqKickMember kickMember;
		public ReqLeaderboard leaderboard;
		public ReqLeaderboardDashboard leaderboardDashboard;
		public ReqLeaveAlliance leaveAlliance;
		public ReqLevelUpCombiner levelUpCombiner;
		public ReqNudgeContest nudgeContest;
		public ReqOnlineStatus onlineStatus;
		public ReqPayForBattle payForBattle;
		public ReqPayToSkipBuilding payToSkipBuilding;
		public ReqPayToSkipContest payToSkipContest;
		public ReqPayToSkipProjectDonation payToSkipProjectDonation;
		public ReqPayToSkipTroopReturnTime payToSkipTroopReturnTime;
		public ReqPayToSkipTroopStage payToSkipTroopStage;
		public ReqPayToSkipUnlockCombiner payToSkipUnlockCombiner;
		public ReqPlayerLevelUp playerLevelUp;
		public ReqPoll poll;
		public ReqRankUpCombiner rankUpCombiner;
		public ReqReconcileAttacks reconcileAttacks;
		public ReqReconcileEliteStage reconcileEliteStage;
		public ReqRecordOngoingBattleInput recordOngoingBattleInput;
		public ReqRecordOngoingBattleStart recordOngoingBattleStart;
		public ReqRedeemPromoCode redeemPromoCode;
		public ReqRegisterDevice registerDevice;
		public ReqReplay replay;
		public ReqReportOffence reportOffence;
		/// <summary>
		/// reqNameVillage through reqSync carry a req prefix that their neighbours lack; their keys
		/// still follow declaration order, 65 to 68, and the Write calls use the same numbers.
		/// </summary>
		public ReqNameVillage reqNameVillage;
		public ReqPreSync reqPreSync;
		public ReqSaveBattle reqSaveBattle;
		public ReqSync reqSync;
		public ReqRequestMembership requestMembership;
		public ReqSaveCampaignBattle saveCampaignBattle;
		public ReqScoutWarRival scoutWarRival;
		public ReqSendChat sendChat;
		public ReqStartCampaignBattle startCampaignBattle;
		public ReqSwitchBuildingVariant switchBuildingVariant;
		public ReqUnlockCombiner unlockCombiner;
		public ReqUnlockWorkshopSlot unlockWorkshopSlot;
		public ReqUpdateAllianceSettings updateAllianceSettings;
		public ReqUpdateDisabledNotifications updateDisabledNotifications;
		public ReqUpdateKochavaAttribution updateKochavaAttribution;
		public ReqUpdatePreviousBattleSetup updatePreviousBattleSetup;
		public ReqUpdatePushNotificationTimes updatePushNotificationTimes;
		public ReqUpdateRateGame updateRateGame;
		public ReqUpdateRoosters updateRoosters;
		public ReqUpdateSwitches updateSwitches;
		public ReqUpgradeBuilding upgradeBuilding;
		public ReqUpgradeTechnique upgradeTechnique;
		public ReqUpgradeTroop upgradeTroop;
		public ReqUpgradeTroopStage upgradeTroopStage;
		public ReqVisitPlayer visitPlayer;
		/// <summary>
		/// The declarations are in alphabetical order up to visitPlayer (key 89); findAlliance and
		/// the fields after it, keys 90 to 103, fall outside that order. If the list is ever
		/// re-sorted, the numbers in ReadKey and Write must stay with their fields, not follow the
		/// new positions.
		/// </summary>
		public ReqFindAlliance findAlliance;
		public ReqSetAllianceFlag setAllianceFlag;
		public ReqSetPersonalFlag setPersonalFlag;
		public ReqClaimReward claimReward;
		public ReqStashReward stashReward;
		public ReqConsumeChest consumeChest;
		public ReqBuyChest buyChest;
		/// <summary>
		/// startKingdomLeague, startPersonalTournament and startEliteMode share the type
		/// ReqStartContest. Keys 97, 98 and 99 are the only thing that tells a reader which of the
		/// three fields a ReqStartContest goes into.
		/// </summary>
		public ReqStartContest startKingdomLeague;
		public ReqStartContest startPersonalTournament;
		public ReqStartContest startEliteMode;
		public ReqStartPurchase startPurchase;
		public ReqSetInAppPurchaseTimelines setInAppPurchaseTimelines;
		public ReqSelectFaction selectFaction;
		/// <summary>
		/// startBuilding has the highest key in use, 103. A new field needs an unused key, a case
		/// in ReadKey and a branch in Write. With only the branch, readers of this class pass over
		/// the value; with only the case, the value is never sent.
		/// </summary>
		public ReqStartBuilding startBuilding;

		/// <summary>
		/// The field initialisers do all the setup: id is empty, type and timestamp are 0, the
		/// arrays are empty and every slot is null, so Write on a fresh instance sends no keys at
		/// all.
		/// </summary>
		public WolfServiceReq()
		{
		}

		/// <summary>
		/// Handles one key and its value per call. Only the field for _key is assigned and nothing
		/// is cleared, so a field set by an earlier read keeps its value unless the same key comes
		/// again. In that case the newer value replaces it; for example, a second key 36 replaces
		/// the first getChat.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: type
				case 2: {
					// The cast accepts any integer without a range check, so a value such as 9999
					// is stored as an unnamed ReqRepType value rather than rejected.
					this.type = (ReqRepType)_input.ReadInt();
					break;
				}
				// field: timestamp
				case 3: {
					this.timestamp = _input.ReadLong();
					break;
				}
				// field: preResources
				case 4: {
					// ReadObjects yields the whole list in one call, and the assignment replaces
					// any earlier array, so if key 4 is seen twice only the second list is kept
					// and nothing is appended.
					this.preResources = (Resource[])_input.ReadObjects(typeof(Resource));
					break;
				}
				// field: postResources
				case 5: {
					this.postResources = (Resource[])_input.ReadObjects(typeof(Resource));
					break;
				}
				// field: abdicate
				case 6: {
					// Every slot case from here on has the same shape: ask ReadObject for the
					// slot's type, then cast. If the returned object is some other type, the cast
					// throws InvalidCastException, which leaves ReadKey with the field unchanged.
					this.abdicate = (ReqAbdicate)_input.ReadObject(typeof(ReqAbdicate));
					break;
				}
				// field: activateCombinerLab
				case 7: {
					this.activateCombinerLab = (ReqActivateCombinerLab)_input.ReadObject(typeof(ReqActivateCombinerLab));
					break;
				}
				// field: alliancePointsEventLeaderboard
				case 8: {
					this.alliancePointsEventLeaderboard = (ReqAlliancePointsEventLeaderboard)_input.ReadObject(typeof(ReqAlliancePointsEventLeaderboard));
					break;
				}
				// field: approveMembership
				case 9: {
					// A null result is stored without error, because casting null to a class type
					// succeeds; the slot then looks the same as if key 9 had never arrived.
					this.approveMembership = (ReqApproveMembership)_input.ReadObject(typeof(ReqApproveMembership));
					break;
				}
				// field: assignTroopToBuilding
				case 10: {
					this.assignTroopToBuilding = (ReqAssignTroopToBuilding)_input.ReadObject(typeof(ReqAssignTroopToBuilding));
					break;
				}
				// field: attackContestNode
				case 11: {
					this.attackContestNode = (ReqAttackContestNode)_input.ReadObject(typeof(ReqAttackContestNode));
					break;
				}
				// field: buyResource
				case 12: {
					this.buyResource = (ReqBuyResource)_input.ReadObject(typeof(ReqBuyResource));
					break;
				}
				// field: cancelMembership
				case 13: {
					this.cancelMembership = (ReqCancelMembership)_input.ReadObject(typeof(ReqCancelMembership));
					break;
				}
				// field: changeRole
				case 14: {
					this.changeRole = (ReqChangeRole)_input.ReadObject(typeof(ReqChangeRole));
					break;
				}
				// field: chargeBuilding
				case 15: {
					this.chargeBuilding = (ReqChargeBuilding)_input.ReadObject(typeof(ReqChargeBuilding));
					break;
				}
				// field: checkOrderDropping
				case 16: {
					this.checkOrderDropping = (ReqCheckOrderDropping)_input.ReadObject(typeof(ReqCheckOrderDropping));
					break;
				}
				// field: claimMembership
				case 17: {
					this.claimMembership = (ReqClaimMembership)_input.ReadObject(typeof(ReqClaimMembership));
					break;
				}
				// field: claimTutorialGift
				case 18: {
					this.claimTutorialGift = (ReqClaimTutorialGift)_input.ReadObject(typeof(ReqClaimTutorialGift));
					break;
				}
				// field: completeQuest
				case 19: {
					this.completeQuest = (ReqCompleteQuest)_input.ReadObject(typeof(ReqCompleteQuest));
					break;
				}
				// field: confirmFaction
				case 20: {
					this.confirmFaction = (ReqConfirmFaction)_input.ReadObject(typeof(ReqConfirmFaction));
					break;
				}
				// field: consumeInventory
				case 21: {
					this.consumeInventory = (ReqConsumeInventory)_input.ReadObject(typeof(ReqConsumeInventory));
					break;
				}
				// field: consumePurchase
				case 22: {
					this.consumePurchase = (ReqConsumePurchase)_input.ReadObject(typeof(ReqConsumePurchase));
					break;
				}
				// field: contributeToAllianceProject
				case 23: {
					this.contributeToAllianceProject = (ReqContributeToAllianceProject)_input.ReadObject(typeof(ReqContributeToAllianceProject));
					break;
				}
				// field: contributionLeaderboard
				case 24: {
					this.contributionLeaderboard = (ReqPointsEventContributionLeaderboard)_input.ReadObject(typeof(ReqPointsEventContributionLeaderboard));
					break;
				}
				// field: createAlliance
				case 25: {
					this.createAlliance = (ReqCreateAlliance)_input.ReadObject(typeof(ReqCreateAlliance));
					break;
				}
				// field: editVillage
				case 26: {
					this.editVillage = (ReqEditVillage)_input.ReadObject(typeof(ReqEditVillage));
					break;
				}
				// field: findPlayerToAttack
				case 27: {
					this.findPlayerToAttack = (ReqFindPlayerToAttack)_input.ReadObject(typeof(ReqFindPlayerToAttack));
					break;
				}
				// field: finishBuilding
				case 28: {
					this.finishBuilding = (ReqFinishBuilding)_input.ReadObject(typeof(ReqFinishBuilding));
					break;
				}
				// field: finishLevelUpCombiner
				case 29: {
					this.finishLevelUpCombiner = (ReqFinishLevelUpCombiner)_input.ReadObject(typeof(ReqFinishLevelUpCombiner));
					break;
				}
				// field: finishRankUpCombiner
				case 30: {
					this.finishRankUpCombiner = (ReqFinishRankUpCombiner)_input.ReadObject(typeof(ReqFinishRankUpCombiner));
					break;
				}
				// field: finishTroopStage
				case 31: {
					this.finishTroopStage = (ReqFinishTroopStage)_input.ReadObject(typeof(ReqFinishTroopStage));
					break;
				}
				// field: freeTopup
				case 32: {
					this.freeTopup = (ReqFreeTopup)_input.ReadObject(typeof(ReqFreeTopup));
					break;
				}
				// field: getAllianceMembers
				case 33: {
					// Slot cases never touch id, type, timestamp or one another, so keys can
					// arrive in any order and produce the same fields; a key 33 that comes before
					// key 1 works as well as one that comes after it.
					this.getAllianceMembers = (ReqGetAllianceMembers)_input.ReadObject(typeof(ReqGetAllianceMembers));
					break;
				}
				// field: getAllianceProjects
				case 34: {
					this.getAllianceProjects = (ReqGetAllianceProjects)_input.ReadObject(typeof(ReqGetAllianceProjects));
					break;
				}
				// field: getAllianceRecommendations
				case 35: {
					this.getAllianceRecommendations = (ReqGetAllianceRecommendations)_input.ReadObject(typeof(ReqGetAllianceRecommendations));
					break;
				}
				// field: getChat
				case 36: {
					this.getChat = (ReqGetChat)_input.ReadObject(typeof(ReqGetChat));
					break;
				}
				// field: getWarProgress
				case 37: {
					this.getWarProgress = (ReqGetWarProgress)_input.ReadObject(typeof(ReqGetWarProgress));
					break;
				}
				// field: harvestResource
				case 38: {
					this.harvestResource = (ReqHarvestResource)_input.ReadObject(typeof(ReqHarvestResource));
					break;
				}
				// field: harvestStones
				case 39: {
					this.harvestStones = (ReqHarvestStones)_input.ReadObject(typeof(ReqHarvestStones));
					break;
				}
				// field: kickMember
				case 40: {
					this.kickMember = (ReqKickMember)_input.ReadObject(typeof(ReqKickMember));
					break;
				}
				// field: leaderboard
				case 41: {
					// Worked example: a message carrying keys 1, 2 and 41 sets id, type and
					// leaderboard, and the other 100 fields keep their initial values, so every
					// slot except leaderboard stays null.
					this.leaderboard = (ReqLeaderboard)_input.ReadObject(typeof(ReqLeaderboard));
					break;
				}
				// field: leaderboardDashboard
				case 42: {
					this.leaderboardDashboard = (ReqLeaderboardDashboard)_input.ReadObject(typeof(ReqLeaderboardDashboard));
					break;
				}
				// field: leaveAlliance
				case 43: {
					this.leaveAlliance = (ReqLeaveAlliance)_input.ReadObject(typeof(ReqLeaveAlliance));
					break;
				}
				// field: levelUpCombiner
				case 44: {
					this.levelUpCombiner = (ReqLevelUpCombiner)_input.ReadObject(typeof(ReqLevelUpCombiner));
					break;
				}
				// field: nudgeContest
				case 45: {
					this.nudgeContest = (ReqNudgeContest)_input.ReadObject(typeof(ReqNudgeContest));
					break;
				}
				// field: onlineStatus
				case 46: {
					this.onlineStatus = (ReqOnlineStatus)_input.ReadObject(typeof(ReqOnlineStatus));
					break;
				}
				// field: payForBattle
				case 47: {
					this.payForBattle = (ReqPayForBattle)_input.ReadObject(typeof(ReqPayForBattle));
					break;
				}
				// field: payToSkipBuilding
				case 48: {
					this.payToSkipBuilding = (ReqPayToSkipBuilding)_input.ReadObject(typeof(ReqPayToSkipBuilding));
					break;
				}
				// field: payToSkipContest
				case 49: {
					this.payToSkipContest = (ReqPayToSkipContest)_input.ReadObject(typeof(ReqPayToSkipContest));
					break;
				}
				// field: payToSkipProjectDonation
				case 50: {
					this.payToSkipProjectDonation = (ReqPayToSkipProjectDonation)_input.ReadObject(typeof(ReqPayToSkipProjectDonation));
					break;
				}
				// field: payToSkipTroopReturnTime
				case 51: {
					this.payToSkipTroopReturnTime = (ReqPayToSkipTroopReturnTime)_input.ReadObject(typeof(ReqPayToSkipTroopReturnTime));
					break;
				}
				// field: payToSkipTroopStage
				case 52: {
					this.payToSkipTroopStage = (ReqPayToSkipTroopStage)_input.ReadObject(typeof(ReqPayToSkipTroopStage));
					break;
				}
				// field: payToSkipUnlockCombiner
				case 53: {
					this.payToSkipUnlockCombiner = (ReqPayToSkipUnlockCombiner)_input.ReadObject(typeof(ReqPayToSkipUnlockCombiner));
					break;
				}
				// field: playerLevelUp
				case 54: {
					this.playerLevelUp = (ReqPlayerLevelUp)_input.ReadObject(typeof(ReqPlayerLevelUp));
					break;
				}
				// field: poll
				case 55: {
					this.poll = (ReqPoll)_input.ReadObject(typeof(ReqPoll));
					break;
				}
				// field: rankUpCombiner
				case 56: {
					this.rankUpCombiner = (ReqRankUpCombiner)_input.ReadObject(typeof(ReqRankUpCombiner));
					break;
				}
				// field: reconcileAttacks
				case 57: {
					this.reconcileAttacks = (ReqReconcileAttacks)_input.ReadObject(typeof(ReqReconcileAttacks));
					break;
				}
				// field: reconcileEliteStage
				case 58: {
					this.reconcileEliteStage = (ReqReconcileEliteStage)_input.ReadObject(typeof(ReqReconcileEliteStage));
					break;
				}
				// field: recordOngoingBattleInput
				case 59: {
					this.recordOngoingBattleInput = (ReqRecordOngoingBattleInput)_input.ReadObject(typeof(ReqRecordOngoingBattleInput));
					break;
				}
				// field: recordOngoingBattleStart
				case 60: {
					this.recordOngoingBattleStart = (ReqRecordOngoingBattleStart)_input.ReadObject(typeof(ReqRecordOngoingBattleStart));
					break;
				}
				// field: redeemPromoCode
				case 61: {
					this.redeemPromoCode = (ReqRedeemPromoCode)_input.ReadObject(typeof(ReqRedeemPromoCode));
					break;
				}
				// field: registerDevice
				case 62: {
					this.registerDevice = (ReqRegisterDevice)_input.ReadObject(typeof(ReqRegisterDevice));
					break;
				}
				// field: replay
				case 63: {
					this.replay = (ReqReplay)_input.ReadObject(typeof(ReqReplay));
					break;
				}
				// field: reportOffence
				case 64: {
					this.reportOffence = (ReqReportOffence)_input.ReadObject(typeof(ReqReportOffence));
					break;
				}
				// field: reqNameVillage
				case 65: {
					this.reqNameVillage = (ReqNameVillage)_input.ReadObject(typeof(ReqNameVillage));
					break;
				}
				// field: reqPreSync
				case 66: {
					this.reqPreSync = (ReqPreSync)_input.ReadObject(typeof(ReqPreSync));
					break;
				}
				// field: reqSaveBattle
				case 67: {
					this.reqSaveBattle = (ReqSaveBattle)_input.ReadObject(typeof(ReqSaveBattle));
					break;
				}
				// field: reqSync
				case 68: {
					// reqSync uses key 68, the same number Write uses, so an instance holding only
					// reqSync reads back into an instance with reqSync set and every other slot
					// null.
					this.reqSync = (ReqSync)_input.ReadObject(typeof(ReqSync));
					break;
				}
				// field: requestMembership
				case 69: {
					this.requestMembership = (ReqRequestMembership)_input.ReadObject(typeof(ReqRequestMembership));
					break;
				}
				// field: saveCampaignBattle
				case 70: {
					this.saveCampaignBattle = (ReqSaveCampaignBattle)_input.ReadObject(typeof(ReqSaveCampaignBattle));
					break;
				}
				// field: scoutWarRival
				case 71: {
					this.scoutWarRival = (ReqScoutWarRival)_input.ReadObject(typeof(ReqScoutWarRival));
					break;
				}
				// field: sendChat
				case 72: {
					this.sendChat = (ReqSendChat)_input.ReadObject(typeof(ReqSendChat));
					break;
				}
				// field: startCampaignBattle
				case 73: {
					this.startCampaignBattle = (ReqStartCampaignBattle)_input.ReadObject(typeof(ReqStartCampaignBattle));
					break;
				}
				// field: switchBuildingVariant
				case 74: {
					this.switchBuildingVariant = (ReqSwitchBuildingVariant)_input.ReadObject(typeof(ReqSwitchBuildingVariant));
					break;
				}
				// field: unlockCombiner
				case 75: {
					this.unlockCombiner = (ReqUnlockCombiner)_input.ReadObject(typeof(ReqUnlockCombiner));
					break;
				}
				// field: unlockWorkshopSlot
				case 76: {
					this.unlockWorkshopSlot = (ReqUnlockWorkshopSlot)_input.ReadObject(typeof(ReqUnlockWorkshopSlot));
					break;
				}
				// field: updateAllianceSettings
				case 77: {
					this.updateAllianceSettings = (ReqUpdateAllianceSettings)_input.ReadObject(typeof(ReqUpdateAllianceSettings));
					break;
				}
				// field: updateDisabledNotifications
				case 78: {
					this.updateDisabledNotifications = (ReqUpdateDisabledNotifications)_input.ReadObject(typeof(ReqUpdateDisabledNotifications));
					break;
				}
				// field: updateKochavaAttribution
				case 79: {
					this.updateKochavaAttribution = (ReqUpdateKochavaAttribution)_input.ReadObject(typeof(ReqUpdateKochavaAttribution));
					break;
				}
				// field: updatePreviousBattleSetup
				case 80: {
					this.updatePreviousBattleSetup = (ReqUpdatePreviousBattleSetup)_input.ReadObject(typeof(ReqUpdatePreviousBattleSetup));
					break;
				}
				// field: updatePushNotificationTimes
				case 81: {
					this.updatePushNotificationTimes = (ReqUpdatePushNotificationTimes)_input.ReadObject(typeof(ReqUpdatePushNotificationTimes));
					break;
				}
				// field: updateRateGame
				case 82: {
					this.updateRateGame = (ReqUpdateRateGame)_input.ReadObject(typeof(ReqUpdateRateGame));
					break;
				}
				// field: updateRoosters
				case 83: {
					this.updateRoosters = (ReqUpdateRoosters)_input.ReadObject(typeof(ReqUpdateRoosters));
					break;
				}
				// field: updateSwitches
				case 84: {
					this.updateSwitches = (ReqUpdateSwitches)_input.ReadObject(typeof(ReqUpdateSwitches));
					break;
				}
				// field: upgradeBuilding
				case 85: {
					this.upgradeBuilding = (ReqUpgradeBuilding)_input.ReadObject(typeof(ReqUpgradeBuilding));
					break;
				}
				// field: upgradeTechnique
				case 86: {
					this.upgradeTechnique = (ReqUpgradeTechnique)_input.ReadObject(typeof(ReqUpgradeTechnique));
					break;
				}
				// field: upgradeTroop
				case 87: {
					this.upgradeTroop = (ReqUpgradeTroop)_input.ReadObject(typeof(ReqUpgradeTroop));
					break;
				}
				// field: upgradeTroopStage
				case 88: {
					this.upgradeTroopStage = (ReqUpgradeTroopStage)_input.ReadObject(typeof(ReqUpgradeTroopStage));
					break;
				}
				// field: visitPlayer
				case 89: {
					this.visitPlayer = (ReqVisitPlayer)_input.ReadObject(typeof(ReqVisitPlayer));
					break;
				}
				// field: findAlliance
				case 90: {
					this.findAlliance = (ReqFindAlliance)_input.ReadObject(typeof(ReqFindAlliance));
					break;
				}
				// field: setAllianceFlag
				case 91: {
					this.setAllianceFlag = (ReqSetAllianceFlag)_input.ReadObject(typeof(ReqSetAllianceFlag));
					break;
				}
				// field: setPersonalFlag
				case 92: {
					this.setPersonalFlag = (ReqSetPersonalFlag)_input.ReadObject(typeof(ReqSetPersonalFlag));
					break;
				}
				// field: claimReward
				case 93: {
					this.claimReward = (ReqClaimReward)_input.ReadObject(typeof(ReqClaimReward));
					break;
				}
				// field: stashReward
				case 94: {
					this.stashReward = (ReqStashReward)_input.ReadObject(typeof(ReqStashReward));
					break;
				}
				// field: consumeChest
				case 95: {
					this.consumeChest = (ReqConsumeChest)_input.ReadObject(typeof(ReqConsumeChest));
					break;
				}
				// field: buyChest
				case 96: {
					this.buyChest = (ReqBuyChest)_input.ReadObject(typeof(ReqBuyChest));
					break;
				}
				// field: startKingdomLeague
				case 97: {
					// Cases 97, 98 and 99 make the same ReadObject call with
					// typeof(ReqStartContest); they differ only in which field receives the
					// result, so the key the sender chose decides the slot.
					this.startKingdomLeague = (ReqStartContest)_input.ReadObject(typeof(ReqStartContest));
					break;
				}
				// field: startPersonalTournament
				case 98: {
					this.startPersonalTournament = (ReqStartContest)_input.ReadObject(typeof(ReqStartContest));
					break;
				}
				// field: startEliteMode
				case 99: {
					this.startEliteMode = (ReqStartContest)_input.ReadObject(typeof(ReqStartContest));
					break;
				}
				// field: startPurchase
				case 100: {
					this.startPurchase = (ReqStartPurchase)_input.ReadObject(typeof(ReqStartPurchase));
					break;
				}
				// field: setInAppPurchaseTimelines
				case 101: {
					this.setInAppPurchaseTimelines = (ReqSetInAppPurchaseTimelines)_input.ReadObject(typeof(ReqSetInAppPurchaseTimelines));
					break;
				}
				// field: selectFaction
				case 102: {
					this.selectFaction = (ReqSelectFaction)_input.ReadObject(typeof(ReqSelectFaction));
					break;
				}
				// field: startBuilding
				case 103: {
					// This is the highest key with a case; anything from 104 up is not matched and
					// falls through to the default case.
					this.startBuilding = (ReqStartBuilding)_input.ReadObject(typeof(ReqStartBuilding));
					break;
				}
				// Reached for key numbers with no case, such as 0, a negative key, or 104 and up.
				// ReadKey returns normally instead of throwing, and no field is changed.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Sends the header values first, then every non-null slot, in ascending key order. It does
		/// not stop after the first slot it finds, so an instance with three slots set sends three
		/// keyed objects, and a reader of this class sets all three.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			// Write assigns none of this instance's fields, so calling it twice on an unchanged
			// instance passes the same keys and values both times.
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			// The (int) cast mirrors the (ReqRepType) cast in case 2, so a value with no named
			// member, such as 9999, is written as 9999 and read back unchanged.
			if (this.type != default(ReqRepType)) {
				_output.Write(2, (int)this.type);
			}
			if (this.timestamp != 0) {
				_output.Write(3, this.timestamp);
			}
			// Null is tested first so Length is never read on a null array. An empty array is left
			// out because the reader's initialiser already supplies an empty one, so both null and
			// empty read back as empty.
			if (this.preResources != null && this.preResources.Length > 0) {
				_output.Write(4, this.preResources);
			}
			if (this.postResources != null && this.postResources.Length > 0) {
				_output.Write(5, this.postResources);
			}
			// Slot branches test only for null, not for content: a slot holding an object with
			// nothing of its own set is still sent under its key. The arrays above behave
			// differently, since an empty array is dropped.
			if (this.abdicate != null) {
				_output.Write(6, this.abdicate);
			}
			if (this.activateCombinerLab != null) {
				_output.Write(7, this.activateCombinerLab);
			}
			if (this.alliancePointsEventLeaderboard != null) {
				_output.Write(8, this.alliancePointsEventLeaderboard);
			}
			if (this.approveMembership != null) {
				_output.Write(9, this.approveMembership);
			}
			if (this.assignTroopToBuilding != null) {
				_output.Write(10, this.assignTroopToBuilding);
			}
			if (this.attackContestNode != null) {
				_output.Write(11, this.attackContestNode);
			}
			if (this.buyResource != null) {
				_output.Write(12, this.buyResource);
			}
			if (this.cancelMembership != null) {
				_output.Write(13, this.cancelMembership);
			}
			if (this.changeRole != null) {
				_output.Write(14, this.changeRole);
			}
			if (this.chargeBuilding != null) {
				_output.Write(15, this.chargeBuilding);
			}
			if (this.checkOrderDropping != null) {
				_output.Write(16, this.checkOrderDropping);
			}
			if (this.claimMembership != null) {
				_output.Write(17, this.claimMembership);
			}
			if (this.claimTutorialGift != null) {
				_output.Write(18, this.claimTutorialGift);
			}
			if (this.completeQuest != null) {
				_output.Write(19, this.completeQuest);
			}
			if (this.confirmFaction != null) {
				_output.Write(20, this.confirmFaction);
			}
			if (this.consumeInventory != null) {
				_output.Write(21, this.consumeInventory);
			}
			if (this.consumePurchase != null) {
				_output.Write(22, this.consumePurchase);
			}
			if (this.contributeToAllianceProject != null) {
				_output.Write(23, this.contributeToAllianceProject);
			}
			if (this.contributionLeaderboard != null) {
				_output.Write(24, this.contributionLeaderboard);
			}
			if (this.createAlliance != null) {
				_output.Write(25, this.createAlliance);
			}
			if (this.editVillage != null) {
				_output.Write(26, this.editVillage);
			}
			if (this.findPlayerToAttack != null) {
				_output.Write(27, this.findPlayerToAttack);
			}
			if (this.finishBuilding != null) {
				_output.Write(28, this.finishBuilding);
			}
			if (this.finishLevelUpCombiner != null) {
				_output.Write(29, this.finishLevelUpCombiner);
			}
			if (this.finishRankUpCombiner != null) {
				_output.Write(30, this.finishRankUpCombiner);
			}
			if (this.finishTroopStage != null) {
				_output.Write(31, this.finishTroopStage);
			}
			if (this.freeTopup != null) {
				_output.Write(32, this.freeTopup);
			}
			if (this.getAllianceMembers != null) {
				_output.Write(33, this.getAllianceMembers);
			}
			if (this.getAllianceProjects != null) {
				_output.Write(34, this.getAllianceProjects);
			}
			if (this.getAllianceRecommendations != null) {
				_output.Write(35, this.getAllianceRecommendations);
			}
			if (this.getChat != null) {
				_output.Write(36, this.getChat);
			}
			if (this.getWarProgress != null) {
				_output.Write(37, this.getWarProgress);
			}
			if (this.harvestResource != null) {
				_output.Write(38, this.harvestResource);
			}
			if (this.harvestStones != null) {
				_output.Write(39, this.harvestStones);
			}
			if (this.kickMember != null) {
				_output.Write(40, this.kickMember);
			}
			// Reading depends on each key staying paired with one type: case 41 asks ReadObject
			// for typeof(ReqLeaderboard), so any object sent under 41 has to be a ReqLeaderboard
			// or the cast on the reading side throws.
			if (this.leaderboard != null) {
				_output.Write(41, this.leaderboard);
			}
			if (this.leaderboardDashboard != null) {
				_output.Write(42, this.leaderboardDashboard);
			}
			if (this.leaveAlliance != null) {
				_output.Write(43, this.leaveAlliance);
			}
			if (this.levelUpCombiner != null) {
				_output.Write(44, this.levelUpCombiner);
			}
			if (this.nudgeContest != null) {
				_output.Write(45, this.nudgeContest);
			}
			if (this.onlineStatus != null) {
				_output.Write(46, this.onlineStatus);
			}
			if (this.payForBattle != null) {
				_output.Write(47, this.payForBattle);
			}
			if (this.payToSkipBuilding != null) {
				_output.Write(48, this.payToSkipBuilding);
			}
			if (this.payToSkipContest != null) {
				_output.Write(49, this.payToSkipContest);
			}
			if (this.payToSkipProjectDonation != null) {
				_output.Write(50, this.payToSkipProjectDonation);
			}
			if (this.payToSkipTroopReturnTime != null) {
				_output.Write(51, this.payToSkipTroopReturnTime);
			}
			if (this.payToSkipTroopStage != null) {
				_output.Write(52, this.payToSkipTroopStage);
			}
			if (this.payToSkipUnlockCombiner != null) {
				_output.Write(53, this.payToSkipUnlockCombiner);
			}
			if (this.playerLevelUp != null) {
				_output.Write(54, this.playerLevelUp);
			}
			if (this.poll != null) {
				_output.Write(55, this.poll);
			}
			if (this.rankUpCombiner != null) {
				_output.Write(56, this.rankUpCombiner);
			}
			if (this.reconcileAttacks != null) {
				_output.Write(57, this.reconcileAttacks);
			}
			if (this.reconcileEliteStage != null) {
				_output.Write(58, this.reconcileEliteStage);
			}
			if (this.recordOngoingBattleInput != null) {
				_output.Write(59, this.recordOngoingBattleInput);
			}
			if (this.recordOngoingBattleStart != null) {
				_output.Write(60, this.recordOngoingBattleStart);
			}
			if (this.redeemPromoCode != null) {
				_output.Write(61, this.redeemPromoCode);
			}
			if (this.registerDevice != null) {
				_output.Write(62, this.registerDevice);
			}
			if (this.replay != null) {
				_output.Write(63, this.replay);
			}
			if (this.reportOffence != null) {
				_output.Write(64, this.reportOffence);
			}
			if (this.reqNameVillage != null) {
				_output.Write(65, this.reqNameVillage);
			}
			if (this.reqPreSync != null) {
				_output.Write(66, this.reqPreSync);
			}
			if (this.reqSaveBattle != null) {
				_output.Write(67, this.reqSaveBattle);
			}
			// Worked example: with id set, type non-zero, timestamp 0, both arrays empty and only
			// reqSync set, Write emits keys 1, 2 and 68 and nothing else.
			if (this.reqSync != null) {
				_output.Write(68, this.reqSync);
			}
			if (this.requestMembership != null) {
				_output.Write(69, this.requestMembership);
			}
			if (this.saveCampaignBattle != null) {
				_output.Write(70, this.saveCampaignBattle);
			}
			if (this.scoutWarRival != null) {
				_output.Write(71, this.scoutWarRival);
			}
			if (this.sendChat != null) {
				_output.Write(72, this.sendChat);
			}
			if (this.startCampaignBattle != null) {
				_output.Write(73, this.startCampaignBattle);
			}
			if (this.switchBuildingVariant != null) {
				_output.Write(74, this.switchBuildingVariant);
			}
			if (this.unlockCombiner != null) {
				_output.Write(75, this.unlockCombiner);
			}
			if (this.unlockWorkshopSlot != null) {
				_output.Write(76, this.unlockWorkshopSlot);
			}
			if (this.updateAllianceSettings != null) {
				_output.Write(77, this.updateAllianceSettings);
			}
			if (this.updateDisabledNotifications != null) {
				_output.Write(78, this.updateDisabledNotifications);
			}
			if (this.updateKochavaAttribution != null) {
				_output.Write(79, this.updateKochavaAttribution);
			}
			if (this.updatePreviousBattleSetup != null) {
				_output.Write(80, this.updatePreviousBattleSetup);
			}
			if (this.updatePushNotificationTimes != null) {
				_output.Write(81, this.updatePushNotificationTimes);
			}
			if (this.updateRateGame != null) {
				_output.Write(82, this.updateRateGame);
			}
			if (this.updateRoosters != null) {
				_output.Write(83, this.updateRoosters);
			}
			if (this.updateSwitches != null) {
				_output.Write(84, this.updateSwitches);
			}
			if (this.upgradeBuilding != null) {
				_output.Write(85, this.upgradeBuilding);
			}
			if (this.upgradeTechnique != null) {
				_output.Write(86, this.upgradeTechnique);
			}
			if (this.upgradeTroop != null) {
				_output.Write(87, this.upgradeTroop);
			}
			if (this.upgradeTroopStage != null) {
				_output.Write(88, this.upgradeTroopStage);
			}
			if (this.visitPlayer != null) {
				_output.Write(89, this.visitPlayer);
			}
			if (this.findAlliance != null) {
				_output.Write(90, this.findAlliance);
			}
			if (this.setAllianceFlag != null) {
				_output.Write(91, this.setAllianceFlag);
			}
			if (this.setPersonalFlag != null) {
				_output.Write(92, this.setPersonalFlag);
			}
			if (this.claimReward != null) {
				_output.Write(93, this.claimReward);
			}
			if (this.stashReward != null) {
				_output.Write(94, this.stashReward);
			}
			if (this.consumeChest != null) {
				_output.Write(95, this.consumeChest);
			}
			if (this.buyChest != null) {
				_output.Write(96, this.buyChest);
			}
			// Three branches send the same type under three keys; writing startEliteMode's object
			// under 97 instead would make a reader fill startKingdomLeague.
			if (this.startKingdomLeague != null) {
				_output.Write(97, this.startKingdomLeague);
			}
			if (this.startPersonalTournament != null) {
				_output.Write(98, this.startPersonalTournament);
			}
			if (this.startEliteMode != null) {
				_output.Write(99, this.startEliteMode);
			}
			if (this.startPurchase != null) {
				_output.Write(100, this.startPurchase);
			}
			if (this.setInAppPurchaseTimelines != null) {
				_output.Write(101, this.setInAppPurchaseTimelines);
			}
			if (this.selectFaction != null) {
				_output.Write(102, this.selectFaction);
			}
			// A branch added after this one needs a matching case in ReadKey; without it, readers
			// of this class send the value to the default case and it is lost.
			if (this.startBuilding != null) {
				_output.Write(103, this.startBuilding);
			}
		}
	}
}
