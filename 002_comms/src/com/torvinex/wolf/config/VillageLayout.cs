/*
 * Holds the layout entities of a village and round-trips them as one repeated field under key 1.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class VillageLayout : RakshaItem {

		// Members
		public LayoutEntity[] entities = new LayoutEntity[0];

		public VillageLayout()
		{
		}

		/// <summary>
		/// Passes root on to the RakshaItem base, which the parameterless constructor does not do.
		/// </summary>
		public VillageLayout(RakshaRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: entities
				case 1: {
					this.entities = (LayoutEntity[])_input.ReadObjects(typeof(LayoutEntity));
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
			_output.Write(1, this.entities);
		}
	}
}
