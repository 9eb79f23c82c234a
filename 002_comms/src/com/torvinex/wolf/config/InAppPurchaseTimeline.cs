/*
 * Defines an ordered sequence of purchase timeline steps, stored as step ids, with an optional
 * requirement and a repeatable flag. ReadKey and Write map these four fields to keys 1 to 4, and
 * the steps property turns the id list into step objects through GameConfig.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class InAppPurchaseTimeline : RakshaItem {

		// Members
		public string id = "";
		public string[] steps_ids = new string[0];
		public RequirementTemplate requirement;
		public bool repeatable;

		private InAppPurchaseTimelineStep[] _steps;

		[JsonIgnore]
		public InAppPurchaseTimelineStep[] steps
		{
			get {
				// Rebuilds only when nothing is cached or the cached array's length differs from
				// steps_ids; ConvertAll keeps index order, so steps[i] belongs to steps_ids[i].
				if (_steps == null || _steps.Length != steps_ids.Length) {
					var _db = GetDb<GameConfig>();
					_steps = Array.ConvertAll(steps_ids, _db.GetInAppPurchaseBundleTimelineStepById);
				}
				return _steps;
			}
		}

		public InAppPurchaseTimeline()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: steps_ids
				case 2: {
					this.steps_ids = _input.ReadStrings();
					break;
				}
				// field: requirement
				case 3: {
					this.requirement = RequirementTemplate.ReadAndCreate(_input);
					break;
				}
				// field: repeatable
				case 4: {
					this.repeatable = _input.ReadBool();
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
			_output.Write(2, this.steps_ids);
			if (this.requirement != null) {
				_output.Write(3, this.requirement);
			}
			if (this.repeatable) {
				_output.Write(4, this.repeatable);
			}
		}
	}
}
