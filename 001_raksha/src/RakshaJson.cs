/*
 * Wraps JsonFx serialization so that only instances assignable to DerivedRakshaItem get a "_type"
 * hint naming their type and assembly. The default writer settings are built once on first use and
 * then shared.
 */
using System;
using JsonFx.Json;

namespace raksha
{
	public static class RakshaJson
	{
		static JsonWriterSettings _defaultWriterSettings;
		static JsonReaderSettings _defaultReaderSettings;
		public static readonly Type DerivedRakshaType = typeof (DerivedRakshaItem);
		public const string TypeHintName = "_type";

		static public string TypeHintAssembly {
			get {
				return "Assembly-CSharp";
			}
		}

		static public bool TypeHintPredicate(Type t)
		{
			// Types outside DerivedRakshaItem's hierarchy are written without a hint.
			return DerivedRakshaType.IsAssignableFrom(t);
		}

		static public string Serialize(object obj, JsonWriterSettings settings = null)
		{
			if (settings==null) {
				settings = DefaultWriterSettings;
			} else {
				// Caller-supplied settings are modified in place: their type hint fields are
				// overwritten.
				settings.TypeHintName = TypeHintName;
				settings.TypeHintAssembly = TypeHintAssembly;
				settings.TypeHintPredicate = TypeHintPredicate;
			}
			return JsonWriter.Serialize(obj, settings);
		}

		static JsonWriterSettings DefaultWriterSettings
		{
			get 
			{
				if (_defaultWriterSettings==null) {
					_defaultWriterSettings = new JsonWriterSettings {
						TypeHintName = TypeHintName,
						TypeHintPredicate = TypeHintPredicate,
						TypeHintAssembly = TypeHintAssembly
					};
				}
				return _defaultWriterSettings;
			}

		}

	}
}
