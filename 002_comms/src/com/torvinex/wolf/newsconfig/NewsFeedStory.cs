/*
 * Describes one news feed story: id, a status, start and end times, pinned and popup flags, three
 * text strings, an array of BaseAction call-to-action actions and an array of NewsFeedStoryItem
 * entries. ReadKey maps keys 1 to 11 onto these fields and skips the rest. Write sends each scalar
 * only when it differs from its default but always sends both arrays.
 */
using System;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.newsconfig
{
	public class NewsFeedStory : RakshaItem {

		// Members
		public string id = "";
		public NewsFeedStoryStatus status;
		public long startTime;
		public long endTime;
		public bool pinned;
		public bool popup;
		public string headerText = "";
		public string bodyText = "";
		public string callToActionButtonText = "";
		public BaseAction[] ctaActions = new BaseAction[0];
		public NewsFeedStoryItem[] items = new NewsFeedStoryItem[0];

		public NewsFeedStory()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: id
				case 1: {
					this.id = _input.ReadString();
					break;
				}
				// field: status
				case 2: {
					// Any int is cast straight to NewsFeedStoryStatus, so values other than ready
					// (1) and live (2) are kept as they arrive.
					this.status = (NewsFeedStoryStatus)_input.ReadInt();
					break;
				}
				// field: startTime
				case 3: {
					this.startTime = _input.ReadLong();
					break;
				}
				// field: endTime
				case 4: {
					this.endTime = _input.ReadLong();
					break;
				}
				// field: pinned
				case 5: {
					this.pinned = _input.ReadBool();
					break;
				}
				// field: headerText
				case 6: {
					this.headerText = _input.ReadString();
					break;
				}
				// field: bodyText
				case 7: {
					this.bodyText = _input.ReadString();
					break;
				}
				// field: callToActionButtonText
				case 8: {
					this.callToActionButtonText = _input.ReadString();
					break;
				}
				// field: ctaActions
				case 9: {
					// BaseAction.ReadAndCreate is handed to ReadObjects as the element reader,
					// whereas items are read from their type alone.
					this.ctaActions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate);
					break;
				}
				// field: items
				case 10: {
					this.items = (NewsFeedStoryItem[])_input.ReadObjects(typeof(NewsFeedStoryItem));
					break;
				}
				// field: popup
				case 11: {
					// popup is key 11 although it is declared next to pinned; the key, not the
					// declaration order, ties it to the message.
					this.popup = _input.ReadBool();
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
			if (!string.IsNullOrEmpty(this.id)) {
				_output.Write(1, this.id);
			}
			// NewsFeedStoryStatus has no member with value 0, so default is 0, both ready and live
			// are written, and only an unset status is left out.
			if (this.status != default(NewsFeedStoryStatus)) {
				_output.Write(2, (int)this.status);
			}
			if (this.startTime != 0) {
				_output.Write(3, this.startTime);
			}
			if (this.endTime != 0) {
				_output.Write(4, this.endTime);
			}
			if (this.pinned) {
				_output.Write(5, this.pinned);
			}
			if (!string.IsNullOrEmpty(this.headerText)) {
				_output.Write(6, this.headerText);
			}
			if (!string.IsNullOrEmpty(this.bodyText)) {
				_output.Write(7, this.bodyText);
			}
			if (!string.IsNullOrEmpty(this.callToActionButtonText)) {
				_output.Write(8, this.callToActionButtonText);
			}
			// The action and item arrays are handed to the output whatever their length.
			_output.Write(9, this.ctaActions);
			_output.Write(10, this.items);
			if (this.popup) {
				_output.Write(11, this.popup);
			}
		}
	}
}
