/*
 * Holds a full sync response and maps it to and from numbered keys 1 to 14. ReadKey assigns the
 * one field whose key arrives, and Write sends each field in ascending key order. Write leaves out
 * any field at its default (0, null or an empty array), and a missing key leaves that same default
 * in place, so sending a default and sending nothing read back the same. Each field's number must
 * match in ReadKey and Write, or its value lands in another field or is skipped.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.langconfig;
using com.torvinex.wolf.model;
using com.torvinex.wolf.newsconfig;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespSync : RakshaItem {

		// Members
		public PlayerTO player;
		/// <summary>
		/// serverTime and shieldExpiry treat 0 as unset: Write leaves 0 out and a missing key
		/// leaves 0, so the two cases cannot be told apart.
		/// </summary>
		public long serverTime;
		public long shieldExpiry;
		/// <summary>
		/// Write compares with 0f, which also equals -0f, so both zeros are left out; NaN is
		/// unequal to everything and is always sent.
		/// </summary>
		public float skillFactor;
		public GameConfig gameConfig;
		public LangConfig langConfig;
		public NewsConfig newsConfig;
		public PlayerToAttackTO activeAttack;
		public NotificationTO[] historicNotifications = new NotificationTO[0];
		public NotificationTO[] missedNotifications = new NotificationTO[0];
		public ContestTO[] contest = new ContestTO[0];
		public BattleResultTO[] attackLog = new BattleResultTO[0];
		public PointsEventParticipationTO[] pointsEventParticipations = new PointsEventParticipationTO[0];
		public RewardTO[] eventRewardRecord = new RewardTO[0];

		public RespSync()
		{
		}

		/// <summary>
		/// Assigns only the field named by _key and clears nothing else, so a repeated key
		/// overwrites the earlier value and a key that never arrives leaves its field at the
		/// initial value.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: player
				case 1: {
					this.player = (PlayerTO)_input.ReadObject(typeof(PlayerTO));
					break;
				}
				// field: serverTime
				case 2: {
					this.serverTime = _input.ReadLong();
					break;
				}
				// field: shieldExpiry
				case 3: {
					this.shieldExpiry = _input.ReadLong();
					break;
				}
				// field: skillFactor
				case 4: {
					this.skillFactor = _input.ReadFloat();
					break;
				}
				// field: gameConfig
				case 5: {
					this.gameConfig = (GameConfig)_input.ReadObject(typeof(GameConfig));
					break;
				}
				// field: langConfig
				case 6: {
					this.langConfig = (LangConfig)_input.ReadObject(typeof(LangConfig));
					break;
				}
				// field: newsConfig
				case 7: {
					this.newsConfig = (NewsConfig)_input.ReadObject(typeof(NewsConfig));
					break;
				}
				// field: activeAttack
				case 8: {
					this.activeAttack = (PlayerToAttackTO)_input.ReadObject(typeof(PlayerToAttackTO));
					break;
				}
				// field: historicNotifications
				case 9: {
					// Keys 9 and 10 hold the same element type, so only the key decides whether a
					// list becomes historicNotifications or missedNotifications.
					this.historicNotifications = (NotificationTO[])_input.ReadObjects(typeof(NotificationTO));
					break;
				}
				// field: missedNotifications
				case 10: {
					this.missedNotifications = (NotificationTO[])_input.ReadObjects(typeof(NotificationTO));
					break;
				}
				// field: contest
				case 11: {
					this.contest = (ContestTO[])_input.ReadObjects(typeof(ContestTO));
					break;
				}
				// field: attackLog
				case 12: {
					this.attackLog = (BattleResultTO[])_input.ReadObjects(typeof(BattleResultTO));
					break;
				}
				// field: pointsEventParticipations
				case 13: {
					this.pointsEventParticipations = (PointsEventParticipationTO[])_input.ReadObjects(typeof(PointsEventParticipationTO));
					break;
				}
				// field: eventRewardRecord
				case 14: {
					this.eventRewardRecord = (RewardTO[])_input.ReadObjects(typeof(RewardTO));
					break;
				}
				// Keys this class does not know, such as 15, end here; ReadKey returns normally
				// and no field changes.
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			if (this.player != null) {
				_output.Write(1, this.player);
			}
			if (this.serverTime != 0) {
				_output.Write(2, this.serverTime);
			}
			if (this.shieldExpiry != 0) {
				_output.Write(3, this.shieldExpiry);
			}
			if (this.skillFactor != 0f) {
				_output.Write(4, this.skillFactor);
			}
			if (this.gameConfig != null) {
				_output.Write(5, this.gameConfig);
			}
			if (this.langConfig != null) {
				_output.Write(6, this.langConfig);
			}
			if (this.newsConfig != null) {
				_output.Write(7, this.newsConfig);
			}
			if (this.activeAttack != null) {
				_output.Write(8, this.activeAttack);
			}
			// Null is tested before Length, and an empty array is left out, so both null and empty
			// read back as the empty initial array.
			if (this.historicNotifications != null && this.historicNotifications.Length > 0) {
				_output.Write(9, this.historicNotifications);
			}
			if (this.missedNotifications != null && this.missedNotifications.Length > 0) {
				_output.Write(10, this.missedNotifications);
			}
			if (this.contest != null && this.contest.Length > 0) {
				_output.Write(11, this.contest);
			}
			if (this.attackLog != null && this.attackLog.Length > 0) {
				_output.Write(12, this.attackLog);
			}
			if (this.pointsEventParticipations != null && this.pointsEventParticipations.Length > 0) {
				_output.Write(13, this.pointsEventParticipations);
			}
			if (this.eventRewardRecord != null && this.eventRewardRecord.Length > 0) {
				_output.Write(14, this.eventRewardRecord);
			}
		}
	}
}
