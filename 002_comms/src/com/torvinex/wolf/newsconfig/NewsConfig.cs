/*
 * Holds a news configuration: a version string and a stories array, plus a lookup of stories by id
 * that is built only when first needed. GetVersion and SetVersion expose the version through the
 * RakshaDatabase overrides, and ReadKey and Write carry both fields.
 */
using System;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.newsconfig
{
	public class NewsConfig : RakshaDatabase {

		// Members
		public string version = "";
		public NewsFeedStory[] stories = new NewsFeedStory[0];
		private ArrayByIdCache storiesById;

		public NewsConfig()
		{
		}

		public NewsFeedStory GetStoryById(string id)
		{
			// The cache is rebuilt whenever it is missing or IsValidFor rejects the current
			// stories array, and is sized from stories.Length.
			if (storiesById == null || !storiesById.IsValidFor(stories)) {
				storiesById = new ArrayByIdCache(stories, stories.Length);
				foreach (var item in stories) {
					// Null stories and stories with a null id are never put in the cache.
					if (item != null && item.id != null) {
						storiesById[item.id] = item;
					}
				}
			}
			object result;
			// A null id returns null without a cache lookup, and so does an id no story has.
			if (id != null && storiesById.TryGetValue(id, out result)) {
				return (NewsFeedStory)result;
			}
			return null;
		}

		public override string GetVersion()
		{
			return version;
		}

		public override void SetVersion(string ver)
		{
			version = ver;
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: version
				case 1: {
					this.version = _input.ReadString();
					break;
				}
				// field: stories
				case 2: {
					this.stories = (NewsFeedStory[])_input.ReadObjects(typeof(NewsFeedStory));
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
			if (!string.IsNullOrEmpty(this.version)) {
				_output.Write(1, this.version);
			}
			// Unlike version, stories is written even when it is empty.
			_output.Write(2, this.stories);
		}
	}
}
