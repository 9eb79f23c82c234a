/*
 * A client context carrying the world type under key 2, after ClientContext's own fields; keys
 * other than 2 go to ClientContext.ReadKey.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class PreWorldLoadContext : ClientContext {

		// Members
		public WorldType worldType;

		public PreWorldLoadContext()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: worldType
				case 2: {
					this.worldType = (WorldType)_input.ReadInt();
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			// The default WorldType value is not written, and reads back as that default.
			if (this.worldType != default(WorldType)) {
				_output.Write(2, (int)this.worldType);
			}
		}
	}
}
