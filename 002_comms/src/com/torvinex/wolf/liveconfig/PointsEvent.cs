/*
 * Describes a points event: its id, type and live status, visible and active time windows, a
 * run-through limit, participation requirement strings, a points visual, a leaderboard and
 * totaliser rewards. ReadKey maps keys 1 to 12 onto these fields and skips unknown keys. Write
 * emits each field under the same key only when it differs from its default. Nested objects and
 * arrays go to ReadObject, ReadObjects and Write as whole values.
 */
using System;
using com.torvinex.wolf.config;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.liveconfig
{
	public class PointsEvent : RakshaItem {

		// Members
		public string id = "";
		public PointsEventType eventType;
		public LiveStatus liveStatus;
		public ulong visibleStartTime;
		public ulong visibleEndTime;
		public ulong eventStartTime;
		public ulong eventEndTime;
		public int maxEventRunThroughs;
		/// <summary>
		/// Starts empty rather than null, so readers can iterate it even when key 9 is absent.
		/// </summary>
		public string[] participationRequirements = new string[0];
		public ResourceVisual pointsVisual;
		public PointsEventLeaderboard leaderboard;
		public TotaliserReward[] totaliserRewards = new TotaliserReward[0];

		public PointsEvent()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: eventType
				case 2: {
					// The int is cast without a range check, so an unknown type value such as 5 is
					// kept as 5 and written back unchanged; liveStatus below is cast the same way.
					this.eventType = (PointsEventType)_input.ReadInt();
					break;
				}
				// field: liveStatus
				case 3: {
					this.liveStatus = (LiveStatus)_input.ReadInt();
					break;
				}
				// field: visibleStartTime
				case 4: {
					this.visibleStartTime = _input.ReadUlong();
					break;
				}
				// field: visibleEndTime
				case 5: {
					this.visibleEndTime = _input.ReadUlong();
					break;
				}
				// field: eventStartTime
				case 6: {
					this.eventStartTime = _input.ReadUlong();
					break;
				}
				// field: eventEndTime
				case 7: {
					this.eventEndTime = _input.ReadUlong();
					break;
				}
				// field: maxEventRunThroughs
				case 8: {
					this.maxEventRunThroughs = _input.ReadInt();
					break;
				}
				// field: participationRequirements
				case 9: {
					this.participationRequirements = _input.ReadStrings();
					break;
				}
				// field: pointsVisual
				case 10: {
					this.pointsVisual = (ResourceVisual)_input.ReadObject(typeof(ResourceVisual));
					break;
				}
				// field: leaderboard
				case 11: {
					this.leaderboard = (PointsEventLeaderboard)_input.ReadObject(typeof(PointsEventLeaderboard));
					break;
				}
				// field: totaliserRewards
				case 12: {
					this.totaliserRewards = (TotaliserReward[])_input.ReadObjects(typeof(TotaliserReward));
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			// An eventType of 0 (totaliserAlliance) equals the default and is omitted, which loses
			// nothing because a reader leaves the field at 0 when key 2 is missing.
			if (this.eventType != default(PointsEventType)) {
				_output.Write(2, (int)this.eventType);
			}
			if (this.liveStatus != default(LiveStatus)) {
				_output.Write(3, (int)this.liveStatus);
			}
			// Each time is written only when non-zero, and a missing time reads back as 0, so 0
			// and absent cannot be told apart.
			if (this.visibleStartTime != 0) {
				_output.Write(4, this.visibleStartTime);
			}
			if (this.visibleEndTime != 0) {
				_output.Write(5, this.visibleEndTime);
			}
			if (this.eventStartTime != 0) {
				_output.Write(6, this.eventStartTime);
			}
			if (this.eventEndTime != 0) {
				_output.Write(7, this.eventEndTime);
			}
			if (this.maxEventRunThroughs != 0) {
				_output.Write(8, this.maxEventRunThroughs);
			}
			// Null and empty arrays are both omitted and both decode to the empty initializer, so
			// a null array comes back as an empty one.
			if (this.participationRequirements != null && this.participationRequirements.Length > 0) {
				_output.Write(9, this.participationRequirements);
			}
			if (this.pointsVisual != null) {
				_output.Write(10, this.pointsVisual);
			}
			if (this.leaderboard != null) {
				_output.Write(11, this.leaderboard);
			}
			if (this.totaliserRewards != null && this.totaliserRewards.Length > 0) {
				_output.Write(12, this.totaliserRewards);
			}
		}
	}
}
