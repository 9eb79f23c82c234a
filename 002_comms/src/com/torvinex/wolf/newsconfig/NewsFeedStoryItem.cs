/*
 * Describes one entry inside a story as keys 1 to 7: an enabled flag, header, body and button
 * texts, BaseAction call-to-action actions, and a thumbnail text and image URL. ReadKey fills the
 * field for each key and skips unknown ones. Write leaves out a false flag and empty strings but
 * always hands over ctaActions.
 */
using System;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.newsconfig
{
	public class NewsFeedStoryItem : RakshaItem {

		// Members
		public bool enabled;
		public string headerText = "";
		public string bodyText = "";
		public string callToActionButtonText = "";
		public BaseAction[] ctaActions = new BaseAction[0];
		public string thumbnailText = "";
		public string thumbnailImageUrl = "";

		public NewsFeedStoryItem()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: enabled
				case 1: {
					this.enabled = _input.ReadBool();
					break;
				}
				// field: headerText
				case 2: {
					this.headerText = _input.ReadString();
					break;
				}
				// field: bodyText
				case 3: {
					this.bodyText = _input.ReadString();
					break;
				}
				// field: callToActionButtonText
				case 4: {
					this.callToActionButtonText = _input.ReadString();
					break;
				}
				// field: ctaActions
				case 5: {
					// Each read replaces the whole ctaActions array with the one built through
					// BaseAction.ReadAndCreate.
					this.ctaActions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate);
					break;
				}
				// field: thumbnailText
				case 6: {
					this.thumbnailText = _input.ReadString();
					break;
				}
				// field: thumbnailImageUrl
				case 7: {
					this.thumbnailImageUrl = _input.ReadString();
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
			// enabled defaults to false and is sent only when true, so an item with no key 1 reads
			// back as disabled.
			if (this.enabled) {
				_output.Write(1, this.enabled);
			}
			if (!string.IsNullOrEmpty(this.headerText)) {
				_output.Write(2, this.headerText);
			}
			if (!string.IsNullOrEmpty(this.bodyText)) {
				_output.Write(3, this.bodyText);
			}
			if (!string.IsNullOrEmpty(this.callToActionButtonText)) {
				_output.Write(4, this.callToActionButtonText);
			}
			// ctaActions is written between keys 4 and 6 and, unlike the texts around it, with no
			// check for null or empty.
			_output.Write(5, this.ctaActions);
			if (!string.IsNullOrEmpty(this.thumbnailText)) {
				_output.Write(6, this.thumbnailText);
			}
			if (!string.IsNullOrEmpty(this.thumbnailImageUrl)) {
				_output.Write(7, this.thumbnailImageUrl);
			}
		}
	}
}
