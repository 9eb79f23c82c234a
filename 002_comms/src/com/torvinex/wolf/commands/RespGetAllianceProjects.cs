/*
 * Carries an array of AllianceProjectStatusTO under key 1. The array is read whole and written
 * only when it holds at least one element.
 */
using System;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class RespGetAllianceProjects : RakshaItem {

		// Members
		public AllianceProjectStatusTO[] projects = new AllianceProjectStatusTO[0];

		public RespGetAllianceProjects()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: projects
				case 1: {
					// The cast throws InvalidCastException if ReadObjects returns another array
					// type. The previous array is replaced, not extended.
					this.projects = (AllianceProjectStatusTO[])_input.ReadObjects(typeof(AllianceProjectStatusTO));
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
			if (this.projects != null && this.projects.Length > 0) {
				_output.Write(1, this.projects);
			}
		}
	}
}
