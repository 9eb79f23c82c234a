/*
 * Describes one building that can be raided: its id, whether it is a MINE or STORAGE, its
 * resources, and the resources taken from it. ReadKey fills the fields by key, and Write omits
 * defaults, including type MINE.
 */
using System;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class RaidableBuildingTO : RakshaItem {

		// Members
		public int buildingId;
		public RaidableBuildingType type;
		public Resource[] resource = new Resource[0];
		/// <summary>
		/// resource and stolen are both Resource arrays, told apart only by keys 3 and 4. Swapping
		/// the keys would swap their meanings.
		/// </summary>
		public Resource[] stolen = new Resource[0];

		/// <summary>
		/// MINE is 0, the default, so a mine's type is never written. The reader leaves type at its
		/// default, which is MINE again.
		/// </summary>
		public enum RaidableBuildingType
		{
			MINE = 0,
			STORAGE = 1
		}

		public RaidableBuildingTO()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: buildingId
				case 1: {
					this.buildingId = _input.ReadInt();
					break;
				}
				// field: type
				case 2: {
					// The int cast accepts values other than 0 and 1, which are kept as raw
					// numbers.
					this.type = (RaidableBuildingType)_input.ReadInt();
					break;
				}
				// field: resource
				case 3: {
					this.resource = (Resource[])_input.ReadObjects(typeof(Resource));
					break;
				}
				// field: stolen
				case 4: {
					this.stolen = (Resource[])_input.ReadObjects(typeof(Resource));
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
			if (this.buildingId != 0) {
				_output.Write(1, this.buildingId);
			}
			if (this.type != default(RaidableBuildingType)) {
				_output.Write(2, (int)this.type);
			}
			if (this.resource != null && this.resource.Length > 0) {
				_output.Write(3, this.resource);
			}
			if (this.stolen != null && this.stolen.Length > 0) {
				_output.Write(4, this.stolen);
			}
		}
	}
}
