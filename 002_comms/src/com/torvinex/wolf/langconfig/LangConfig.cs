/*
 * Language database holding a version, the language list and the translation entries.
 * GetLanguageById and GetTranslationById each build an id-to-item cache over the current array on
 * first use. They rebuild it whenever IsValidFor rejects the array now held, and lookups then go
 * through that cache.
 */
using System;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.langconfig
{
	public class LangConfig : RakshaDatabase {

		// Members
		public string version = "";
		public Language[] languages = new Language[0];
		public Translation[] translations = new Translation[0];
		private ArrayByIdCache languagesById;
		private ArrayByIdCache translationsById;

		public LangConfig()
		{
		}

		public Language GetLanguageById(string id)
		{
			// Rebuild when there is no cache yet or it is no longer valid for the languages array;
			// null items and items with a null id are not indexed.
			if (languagesById == null || !languagesById.IsValidFor(languages)) {
				languagesById = new ArrayByIdCache(languages, languages.Length);
				foreach (var item in languages) {
					if (item != null && item.id != null) {
						languagesById[item.id] = item;
					}
				}
			}
			object result;
			// A null id returns null without touching the cache, as does an id that is not
			// present.
			if (id != null && languagesById.TryGetValue(id, out result)) {
				return (Language)result;
			}
			return null;
		}

		public Translation GetTranslationById(string id)
		{
			// Same cache scheme as GetLanguageById, over the translations array.
			if (translationsById == null || !translationsById.IsValidFor(translations)) {
				translationsById = new ArrayByIdCache(translations, translations.Length);
				foreach (var item in translations) {
					if (item != null && item.id != null) {
						translationsById[item.id] = item;
					}
				}
			}
			object result;
			if (id != null && translationsById.TryGetValue(id, out result)) {
				return (Translation)result;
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
				// field: languages
				case 2: {
					this.languages = (Language[])_input.ReadObjects(typeof(Language));
					break;
				}
				// field: translations
				case 3: {
					this.translations = (Translation[])_input.ReadObjects(typeof(Translation));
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
			_output.Write(2, this.languages);
			_output.Write(3, this.translations);
		}
	}
}
