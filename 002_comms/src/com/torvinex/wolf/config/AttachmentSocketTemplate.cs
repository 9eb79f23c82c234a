/*
 * Binds a named socket to an attachment, with socketName on key 1 and attachment_id on key 2; both
 * are omitted from output when empty. The attachment property turns the id into an
 * AttachmentTemplate through GameConfig's GetAttachmentById and keeps it cached until
 * _IsPropertyDirty reports otherwise.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class AttachmentSocketTemplate : RakshaItem {

		// Members
		public string socketName = "";
		public string attachment_id = "";

		private AttachmentTemplate _attachment;

		[JsonIgnore]
		public AttachmentTemplate attachment
		{
			get {
				if (_IsPropertyDirty(_attachment, attachment_id)) {
					_attachment = GetDb<GameConfig>().GetAttachmentById(attachment_id);
				}
				return _attachment;
			}
		}

		public AttachmentSocketTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: socketName
				case 1: {
					this.socketName = _input.ReadString();
					break;
				}
				// field: attachment_id
				case 2: {
					this.attachment_id = _input.ReadString();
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
		/// A default instance writes no keys at all, and there is no base.Write call.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.socketName)) {
				_output.Write(1, this.socketName);
			}
			if (!string.IsNullOrEmpty(this.attachment_id)) {
				_output.Write(2, this.attachment_id);
			}
		}
	}
}
