/*
 * Base for client context objects. It declares no fields of its own, so ReadKey skips every key
 * and Write only forwards to DerivedRakshaItem. ReadAndCreate builds a plain ClientContext from an
 * input.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class ClientContext : DerivedRakshaItem {

		// Members

		public ClientContext()
		{
		}

		public ClientContext(RakshaRoot root) : base(root)
		{
		}

		public static ClientContext ReadAndCreate(ProtoInput _input) {
			return Create<ClientContext>(_input);
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
		}
	}
}
