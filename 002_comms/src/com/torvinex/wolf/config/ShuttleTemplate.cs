/*
 * Describes a shuttle: id, name, index, slot count and a referenced troop template, stored at keys
 * 1 to 5. Unknown keys are skipped on read. Write omits empty strings and zero ints. The
 * shuttleTemplate property resolves shuttleTemplate_id through the GameConfig troop lookup and
 * caches the result.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class ShuttleTemplate : RakshaItem {

		// Members
		public string id = "";
		public string name = "";
		/// <summary>
		/// An index or numSlots of 0 is never written. An instance read back from the stream
		/// therefore still holds 0 for it.
		/// </summary>
		public int index;
		public int numSlots;
		public string shuttleTemplate_id = "";

		private TroopTemplate _shuttleTemplate;

		/// <summary>
		/// Although the id is named shuttleTemplate_id, it is resolved with GetTroopById, so it
		/// must name a troop entry. The cached object is reused until _IsPropertyDirty reports it
		/// out of step with the id.
		/// </summary>
		[JsonIgnore]
		public TroopTemplate shuttleTemplate
		{
			get {
				if (_IsPropertyDirty(_shuttleTemplate, shuttleTemplate_id)) {
					_shuttleTemplate = GetDb<GameConfig>().GetTroopById(shuttleTemplate_id);
				}
				return _shuttleTemplate;
			}
		}

		public ShuttleTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: name
				case 2: {
					this.name = _input.ReadString();
					break;
				}
				// field: index
				case 3: {
					this.index = _input.ReadInt();
					break;
				}
				// field: numSlots
				case 4: {
					this.numSlots = _input.ReadInt();
					break;
				}
				// field: shuttleTemplate_id
				case 5: {
					this.shuttleTemplate_id = _input.ReadString();
					break;
				}
				// Skip consumes the value of an unknown key, so the reader stays positioned on the
				// next key.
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
			if (!string.IsNullOrEmpty(this.name)) {
				_output.Write(2, this.name);
			}
			if (this.index != 0) {
				_output.Write(3, this.index);
			}
			if (this.numSlots != 0) {
				_output.Write(4, this.numSlots);
			}
			if (!string.IsNullOrEmpty(this.shuttleTemplate_id)) {
				_output.Write(5, this.shuttleTemplate_id);
			}
		}
	}
}
