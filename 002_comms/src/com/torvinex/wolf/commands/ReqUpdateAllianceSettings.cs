/*
 * Holds an alliance type and two strings, motd and moto, under keys 1 to 3. ReadKey fills
 * whichever keys arrive. Write skips any field still at its default.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;

namespace com.torvinex.wolf.commands
{
	public class ReqUpdateAllianceSettings : RakshaItem {

		// Members
		public AllianceTO.AllianceType type;
		public string motd = "";
		public string moto = "";

		public ReqUpdateAllianceSettings()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: type
				case 1: {
					// The cast accepts any integer, including one that no AllianceType member
					// names, and stores it as read.
					this.type = (AllianceTO.AllianceType)_input.ReadInt();
					break;
				}
				// field: motd
				case 2: {
					this.motd = _input.ReadString();
					break;
				}
				// field: moto
				case 3: {
					this.moto = _input.ReadString();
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
			if (this.type != default(AllianceTO.AllianceType)) {
				_output.Write(1, (int)this.type);
			}
			// Null and empty strings are both left out, so a reader keeps the "" initializer for
			// that field.
			if (!string.IsNullOrEmpty(this.motd)) {
				_output.Write(2, this.motd);
			}
			if (!string.IsNullOrEmpty(this.moto)) {
				_output.Write(3, this.moto);
			}
		}
	}
}
