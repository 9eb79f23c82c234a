/*
 * Carries one reply from the service: ReadKey fills fields one numbered key at a time from a
 * ProtoInput, and Write sends the same fields back out under the same numbers to a ProtoOutput.
 * The id, type and status sit beside about thirty optional payload objects, and each payload owns
 * one key from 4 to 30. Write leaves out every field still at its default. A fresh instance
 * decoded from that output gets back each field that was set, while unset ones keep this class's
 * initial values. The key numbers in ReadKey and Write must stay paired, because changing one side
 * alone moves a field to another key.
 */
using System;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class WolfServiceResp : RakshaItem {

		// Members
		public string id = "";
		/// <summary>
		/// The int read under key 2 is cast straight to ReqRepType, so a number with no named
		/// member is kept unchanged. Write only sends it when it differs from the enum's zero
		/// value.
		/// </summary>
		public ReqRepType type;
		/// <summary>
		/// Handled the same way as type, under key 3.
		/// </summary>
		public ResponseStatus status;
		/// <summary>
		/// Payload fields from here down start null, and each maps to its own key from 4 to 30.
		/// Nothing makes them exclusive: Write emits every one that is non-null, and ReadKey fills
		/// whichever keys arrive.
		/// </summary>
		public RespSync respSync;
		public RespAbdicate abdicate;
		public RespAlliancePointsEventLeaderboard alliancePointsEventLeaderboard;
		public RespAttackContestNode attackContestNode;
		public RespChangeRole changeRole;
		public RespClaimMembership claimMembership;
		public RespConsumePurchase consumePurchase;
		public RespPointsEventContributionLeaderboard contributionLeaderboard;
		public RespCreateAlliance createAlliance;
		public RespFindAlliance findAlliance;
		public RespFindPlayerToAttack findPlayerToAttack;
		public RespGetAllianceMembers getAllianceMembers;
		public RespGetAllianceProjects getAllianceProjects;
		public RespGetAllianceRecommendations getAllianceRecommendations;
		public RespKickMember kickMember;
		public RespLeaderboard leaderboard;
		public RespLeaderboardDashboard leaderboardDashboard;
		public RespOnlineStatus onlineStatus;
		public RespRedeemPromoCode redeemPromoCode;
		public RespReplay replay;
		public RespRequestMembership requestMembership;
		public RespScoutWarRival scoutWarRival;
		public RespVisitPlayer visitPlayer;
		public RespConsumeChest consumeChest;
		/// <summary>
		/// startKingdomLeague, startPersonalTournament and startEliteMode share the
		/// RespStartContest type, so only the key (28, 29 or 30) decides which of the three a
		/// decoded value goes into.
		/// </summary>
		public RespStartContest startKingdomLeague;
		public RespStartContest startPersonalTournament;
		public RespStartContest startEliteMode;

		/// <summary>
		/// Lets callers write WolfServiceResp.Status.Ok for the same constant as ResponseStatus.OK.
		/// </summary>
		public static class Status {
			public const ResponseStatus Ok = ResponseStatus.OK;
		}

		public WolfServiceResp()
		{
		}

		/// <summary>
		/// Handles one key per call and assigns into the matching field. Every case is a plain
		/// assignment, so a key seen twice overwrites the earlier value.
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
					this.type = (ReqRepType)_input.ReadInt();
					break;
				}
				// field: status
				case 3: {
					this.status = (ResponseStatus)_input.ReadInt();
					break;
				}
				// field: respSync
				case 4: {
					// Object payloads pass their own type to ReadObject and cast the result back.
					// The type argument and the field type must stay in step, or the cast fails.
					this.respSync = (RespSync)_input.ReadObject(typeof(RespSync));
					break;
				}
				// field: abdicate
				case 5: {
					this.abdicate = (RespAbdicate)_input.ReadObject(typeof(RespAbdicate));
					break;
				}
				// field: alliancePointsEventLeaderboard
				case 6: {
					this.alliancePointsEventLeaderboard = (RespAlliancePointsEventLeaderboard)_input.ReadObject(typeof(RespAlliancePointsEventLeaderboard));
					break;
				}
				// field: attackContestNode
				case 7: {
					this.attackContestNode = (RespAttackContestNode)_input.ReadObject(typeof(RespAttackContestNode));
					break;
				}
				// field: changeRole
				case 8: {
					this.changeRole = (RespChangeRole)_input.ReadObject(typeof(RespChangeRole));
					break;
				}
				// field: claimMembership
				case 9: {
					this.claimMembership = (RespClaimMembership)_input.ReadObject(typeof(RespClaimMembership));
					break;
				}
				// field: consumePurchase
				case 10: {
					this.consumePurchase = (RespConsumePurchase)_input.ReadObject(typeof(RespConsumePurchase));
					break;
				}
				// field: contributionLeaderboard
				case 11: {
					this.contributionLeaderboard = (RespPointsEventContributionLeaderboard)_input.ReadObject(typeof(RespPointsEventContributionLeaderboard));
					break;
				}
				// field: createAlliance
				case 12: {
					this.createAlliance = (RespCreateAlliance)_input.ReadObject(typeof(RespCreateAlliance));
					break;
				}
				// field: findAlliance
				case 13: {
					this.findAlliance = (RespFindAlliance)_input.ReadObject(typeof(RespFindAlliance));
					break;
				}
				// field: findPlayerToAttack
				case 14: {
					this.findPlayerToAttack = (RespFindPlayerToAttack)_input.ReadObject(typeof(RespFindPlayerToAttack));
					break;
				}
				// field: getAllianceMembers
				case 15: {
					this.getAllianceMembers = (RespGetAllianceMembers)_input.ReadObject(typeof(RespGetAllianceMembers));
					break;
				}
				// field: getAllianceProjects
				case 16: {
					this.getAllianceProjects = (RespGetAllianceProjects)_input.ReadObject(typeof(RespGetAllianceProjects));
					break;
				}
				// field: getAllianceRecommendations
				case 17: {
					this.getAllianceRecommendations = (RespGetAllianceRecommendations)_input.ReadObject(typeof(RespGetAllianceRecommendations));
					break;
				}
				// field: kickMember
				case 18: {
					this.kickMember = (RespKickMember)_input.ReadObject(typeof(RespKickMember));
					break;
				}
				// field: leaderboard
				case 19: {
					this.leaderboard = (RespLeaderboard)_input.ReadObject(typeof(RespLeaderboard));
					break;
				}
				// field: leaderboardDashboard
				case 20: {
					this.leaderboardDashboard = (RespLeaderboardDashboard)_input.ReadObject(typeof(RespLeaderboardDashboard));
					break;
				}
				// field: onlineStatus
				case 21: {
					this.onlineStatus = (RespOnlineStatus)_input.ReadObject(typeof(RespOnlineStatus));
					break;
				}
				// field: redeemPromoCode
				case 22: {
					this.redeemPromoCode = (RespRedeemPromoCode)_input.ReadObject(typeof(RespRedeemPromoCode));
					break;
				}
				// field: replay
				case 23: {
					this.replay = (RespReplay)_input.ReadObject(typeof(RespReplay));
					break;
				}
				// field: requestMembership
				case 24: {
					this.requestMembership = (RespRequestMembership)_input.ReadObject(typeof(RespRequestMembership));
					break;
				}
				// field: scoutWarRival
				case 25: {
					this.scoutWarRival = (RespScoutWarRival)_input.ReadObject(typeof(RespScoutWarRival));
					break;
				}
				// field: visitPlayer
				case 26: {
					this.visitPlayer = (RespVisitPlayer)_input.ReadObject(typeof(RespVisitPlayer));
					break;
				}
				// field: consumeChest
				case 27: {
					this.consumeChest = (RespConsumeChest)_input.ReadObject(typeof(RespConsumeChest));
					break;
				}
				// field: startKingdomLeague
				case 28: {
					this.startKingdomLeague = (RespStartContest)_input.ReadObject(typeof(RespStartContest));
					break;
				}
				// field: startPersonalTournament
				case 29: {
					this.startPersonalTournament = (RespStartContest)_input.ReadObject(typeof(RespStartContest));
					break;
				}
				// field: startEliteMode
				case 30: {
					this.startEliteMode = (RespStartContest)_input.ReadObject(typeof(RespStartContest));
					break;
				}
				// Any key outside 1 to 30 lands here, so a reply carrying keys this class does not
				// handle still loads the fields it does handle.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Emits only fields that differ from their defaults, in key order 1 to 30.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			// An empty id is treated like null and neither is written. A fresh reader's id then
			// stays at its initial empty string.
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			// default(ReqRepType) is the enum value 0, so a type or status whose number is 0 never
			// reaches the output. A reader leaves that field at 0, which gives the same value
			// back.
			if (this.type != default(ReqRepType)) {
				_output.Write(2, (int)this.type);
			}
			if (this.status != default(ResponseStatus)) {
				_output.Write(3, (int)this.status);
			}
			// Payloads are written only when set. An empty but non-null payload object is still
			// written under its key.
			if (this.respSync != null) {
				_output.Write(4, this.respSync);
			}
			if (this.abdicate != null) {
				_output.Write(5, this.abdicate);
			}
			if (this.alliancePointsEventLeaderboard != null) {
				_output.Write(6, this.alliancePointsEventLeaderboard);
			}
			if (this.attackContestNode != null) {
				_output.Write(7, this.attackContestNode);
			}
			if (this.changeRole != null) {
				_output.Write(8, this.changeRole);
			}
			if (this.claimMembership != null) {
				_output.Write(9, this.claimMembership);
			}
			if (this.consumePurchase != null) {
				_output.Write(10, this.consumePurchase);
			}
			if (this.contributionLeaderboard != null) {
				_output.Write(11, this.contributionLeaderboard);
			}
			if (this.createAlliance != null) {
				_output.Write(12, this.createAlliance);
			}
			if (this.findAlliance != null) {
				_output.Write(13, this.findAlliance);
			}
			if (this.findPlayerToAttack != null) {
				_output.Write(14, this.findPlayerToAttack);
			}
			if (this.getAllianceMembers != null) {
				_output.Write(15, this.getAllianceMembers);
			}
			if (this.getAllianceProjects != null) {
				_output.Write(16, this.getAllianceProjects);
			}
			if (this.getAllianceRecommendations != null) {
				_output.Write(17, this.getAllianceRecommendations);
			}
			if (this.kickMember != null) {
				_output.Write(18, this.kickMember);
			}
			if (this.leaderboard != null) {
				_output.Write(19, this.leaderboard);
			}
			if (this.leaderboardDashboard != null) {
				_output.Write(20, this.leaderboardDashboard);
			}
			if (this.onlineStatus != null) {
				_output.Write(21, this.onlineStatus);
			}
			if (this.redeemPromoCode != null) {
				_output.Write(22, this.redeemPromoCode);
			}
			if (this.replay != null) {
				_output.Write(23, this.replay);
			}
			if (this.requestMembership != null) {
				_output.Write(24, this.requestMembership);
			}
			if (this.scoutWarRival != null) {
				_output.Write(25, this.scoutWarRival);
			}
			if (this.visitPlayer != null) {
				_output.Write(26, this.visitPlayer);
			}
			if (this.consumeChest != null) {
				_output.Write(27, this.consumeChest);
			}
			if (this.startKingdomLeague != null) {
				_output.Write(28, this.startKingdomLeague);
			}
			if (this.startPersonalTournament != null) {
				_output.Write(29, this.startPersonalTournament);
			}
			if (this.startEliteMode != null) {
				_output.Write(30, this.startEliteMode);
			}
		}
	}
}
