/*
 * Base action type with no fields of its own: ReadKey skips every key and Write defers entirely to
 * DerivedRakshaItem.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class BaseAction : DerivedRakshaItem {

		// Members

		public BaseAction()
		{
		}

		public BaseAction(RakshaRoot root) : base(root)
		{
		}

		/// <summary>
		/// Builds a BaseAction from the input through the inherited Create helper.
		/// </summary>
		public static BaseAction ReadAndCreate(ProtoInput _input) {
			return Create<BaseAction>(_input);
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
