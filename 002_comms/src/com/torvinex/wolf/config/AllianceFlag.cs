/*
 * Alliance flag config holding a background colour id, read and written as protocol key 1 and
 * resolved lazily to a FlagColour from GameConfig.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AllianceFlag : RakshaItem {

		// Members
		public string background_id = "";

		private FlagColour _background;

		[JsonIgnore]
		public FlagColour background
		{
			get {
				if (_IsPropertyDirty(_background, background_id)) {
					_background = GetDb<GameConfig>().GetFlagColourById(background_id);
				}
				return _background;
			}
		}

		public AllianceFlag()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: background_id
				case 1: {
					this.background_id = _input.ReadString();
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// An empty background_id writes nothing, so an unset flag serializes to no fields at all.
		/// Unlike the reward classes, there is no base.Write call.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.background_id)) {
				_output.Write(1, this.background_id);
			}
		}
	}
}
