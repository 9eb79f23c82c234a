/*
 * A requirement holding one Resource under key 3, after the id RequirementTemplate writes at key
 * 2; it can also be built with a RakshaRoot.
 */
using System;
using raksha;

namespace com.torvinex.wolf.config
{
	public class ResourceRequirement : RequirementTemplate {

		// Members
		public Resource resource;

		public ResourceRequirement()
		{
		}

		public ResourceRequirement(RakshaRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: resource
				case 3: {
					// ReadObject builds a plain Resource for the nested message.
					this.resource = (Resource)_input.ReadObject(typeof(Resource));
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
			if (this.resource != null) {
				_output.Write(3, this.resource);
			}
		}
	}
}
