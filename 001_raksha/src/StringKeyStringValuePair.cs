using System;
using System.ComponentModel;

namespace raksha
{
	/// <summary>
	/// A general-purpose key/value pair for string keys and values.
/// </summary>
	public class StringKeyStringValuePair : RakshaItem {
		
		// Members
		public string key = "";
		
		[DefaultValueAttribute("")]
		public string value = "";
		
		/// <summary>
		/// Default constructor.
		/// </summary>
		public StringKeyStringValuePair()
		{ 
		}

		/// <summary>
		/// This method is called when reading in an object of this type.
/// </summary>
/// <param name="_key">
		/// A <see cref="System.Int32"/>
/// </param>
/// <param name="_input">
		/// A <see cref="ProtoInput"/>
/// </param>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: key
				case 1: {
					// Field numbers 1 and 2 must match the ones used in Write.
					this.key = _input.ReadString();
					break;
				}
				// field: value
				case 2: {
					this.value = _input.ReadString();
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
		/// Writes this object to the passed <see cref="ProtoOutput"/> object.
/// </summary>
		public override void Write(ProtoOutput _output)
		{
			// write the value if it is not the default.
			if (!string.IsNullOrEmpty(this.key)) {
				_output.Write(1, this.key);
			}
				

			// write the value if it is not the default.
			if (!string.IsNullOrEmpty(this.value)) {
				_output.Write(2, this.value);
			}
		}
	}
}
