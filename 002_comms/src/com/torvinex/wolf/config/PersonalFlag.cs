/*
 * Holds a flag's avatar id and resolves it on demand to an AvatarTemplate from GameConfig; only
 * avatar_id is serialized, under key 1.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class PersonalFlag : RakshaItem {

		// Members
		public string avatar_id = "";

		private AvatarTemplate _avatar;

		/// <summary>
		/// JsonIgnore keeps the resolved object out of JSON; the lookup runs again only when
		/// _IsPropertyDirty reports the cached value against avatar_id.
		/// </summary>
		[JsonIgnore]
		public AvatarTemplate avatar
		{
			get {
				if (_IsPropertyDirty(_avatar, avatar_id)) {
					_avatar = GetDb<GameConfig>().GetAvatarById(avatar_id);
				}
				return _avatar;
			}
		}

		public PersonalFlag()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: avatar_id
				case 1: {
					this.avatar_id = _input.ReadString();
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
			if (!string.IsNullOrEmpty(this.avatar_id)) {
				_output.Write(1, this.avatar_id);
			}
		}
	}
}
