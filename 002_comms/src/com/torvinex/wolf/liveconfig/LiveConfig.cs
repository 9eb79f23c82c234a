/*
 * Root of the live configuration: a RakshaDatabase holding a version, a publish timestamp and
 * arrays of points events, time-limited bundles, time-limited chests and debug messages. ReadKey
 * fills these fields from a ProtoInput, Write emits the non-default ones, and GetVersion and
 * SetVersion expose the version string to the base class. Bundles and chests can be looked up by
 * id through lazily built ArrayByIdCache maps, which are rebuilt whenever IsValidFor rejects the
 * array currently held.
 */
using System;
using raksha;

namespace com.torvinex.wolf.liveconfig
{
	public class LiveConfig : RakshaDatabase {

		// Members
		public string version = "";
		public ulong publishTimestamp;
		public PointsEvent[] pointsEvents = new PointsEvent[0];
		public TimeLimitedBundle[] timeLimitedBundles = new TimeLimitedBundle[0];
		public TimeLimitedChest[] timeLimitedChests = new TimeLimitedChest[0];
		public DebugMessage[] debugMessages = new DebugMessage[0];

		/// <summary>
		/// Built on first lookup rather than during decoding, and null until
		/// GetTimeLimitedBundleById runs.
		/// </summary>
		private ArrayByIdCache timeLimitedBundlesById;
		private ArrayByIdCache timeLimitedChestsById;

		public TimeLimitedBundle GetTimeLimitedBundleById(string id)
		{
			// The check runs on every call because ReadKey can assign a new timeLimitedBundles
			// array at any time; a missing cache or one that IsValidFor rejects is rebuilt from
			// the current array.
			if (timeLimitedBundlesById == null || !timeLimitedBundlesById.IsValidFor(timeLimitedBundles)) {
				timeLimitedBundlesById = new ArrayByIdCache(timeLimitedBundles, timeLimitedBundles.Length);
				foreach (TimeLimitedBundle item in timeLimitedBundles) {
					// Null entries and entries with a null id are skipped, so they can never be
					// found by id.
					if (item != null && item.id != null) {
						timeLimitedBundlesById[item.id] = item;
					}
				}
			}
			object found;
			// A null id returns null without touching the cache, and an unknown id also returns
			// null rather than throwing.
			if (id != null && timeLimitedBundlesById.TryGetValue(id, out found)) {
				return (TimeLimitedBundle)found;
			}
			return null;
		}

		public TimeLimitedChest GetTimeLimitedChestById(string id)
		{
			// Uses the same lazy rebuild as the bundle lookup, kept in its own cache so replacing
			// one array never forces a rebuild of the other.
			if (timeLimitedChestsById == null || !timeLimitedChestsById.IsValidFor(timeLimitedChests)) {
				timeLimitedChestsById = new ArrayByIdCache(timeLimitedChests, timeLimitedChests.Length);
				foreach (TimeLimitedChest item in timeLimitedChests) {
					if (item != null && item.id != null) {
						timeLimitedChestsById[item.id] = item;
					}
				}
			}
			object found;
			if (id != null && timeLimitedChestsById.TryGetValue(id, out found)) {
				return (TimeLimitedChest)found;
			}
			return null;
		}

		public override string GetVersion()
		{
			return version;
		}

		public override void SetVersion(string ver)
		{
			version = ver;
		}

		public LiveConfig()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: version
				case 1: {
					this.version = _input.ReadString();
					break;
				}
				// field: publishTimestamp
				case 2: {
					this.publishTimestamp = _input.ReadUlong();
					break;
				}
				// field: pointsEvents
				case 3: {
					this.pointsEvents = (PointsEvent[])_input.ReadObjects(typeof(PointsEvent));
					break;
				}
				// field: timeLimitedBundles
				case 4: {
					this.timeLimitedBundles = (TimeLimitedBundle[])_input.ReadObjects(typeof(TimeLimitedBundle));
					break;
				}
				// field: timeLimitedChests
				case 5: {
					this.timeLimitedChests = (TimeLimitedChest[])_input.ReadObjects(typeof(TimeLimitedChest));
					break;
				}
				// field: debugMessages
				case 6: {
					this.debugMessages = (DebugMessage[])_input.ReadObjects(typeof(DebugMessage));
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
			if (!string.IsNullOrEmpty(this.version)) {
				_output.Write(1, this.version);
			}
			if (this.publishTimestamp != 0) {
				_output.Write(2, this.publishTimestamp);
			}
			if (this.pointsEvents != null && this.pointsEvents.Length > 0) {
				_output.Write(3, this.pointsEvents);
			}
			if (this.timeLimitedBundles != null && this.timeLimitedBundles.Length > 0) {
				_output.Write(4, this.timeLimitedBundles);
			}
			if (this.timeLimitedChests != null && this.timeLimitedChests.Length > 0) {
				_output.Write(5, this.timeLimitedChests);
			}
			if (this.debugMessages != null && this.debugMessages.Length > 0) {
				_output.Write(6, this.debugMessages);
			}
		}
	}
}
