// Replacement for the JsonFx.Json plug-in (not available from a registry): the members the game
// calls, handing the work on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	/// <summary>Members marked with this are left out of the JSON.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class JsonIgnore : Attribute
	{
	}

	public class JsonWriterSettings
	{
		/// <summary>Name of the member that carries the type of an object.</summary>
		public string TypeHintName;
		/// <summary>Assembly named in the type hint.</summary>
		public string TypeHintAssembly;
		/// <summary>Objects of the types it accepts get a type hint.</summary>
		public Func<Type, bool> TypeHintPredicate;
	}

	public class JsonReaderSettings
	{
		public string TypeHintName = "_type";
	}

	public static class JsonWriter
	{
		public static string Serialize(object value)
		{
			return Serialize(value, new JsonWriterSettings());
		}

		public static string Serialize(object value, JsonWriterSettings settings)
		{
			var json = new JsonSerializerSettings {
				ContractResolver = new FieldsResolver(settings ?? new JsonWriterSettings()),
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			};
			return JsonConvert.SerializeObject(value, json);
		}
	}

	public static class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			return Deserialize<T>(value, new JsonReaderSettings());
		}

		public static T Deserialize<T>(string value, JsonReaderSettings settings)
		{
			var json = new JsonSerializerSettings { ContractResolver = new FieldsResolver(null) };
			json.Converters.Add(new TypeHintConverter(settings.TypeHintName));
			return JsonConvert.DeserializeObject<T>(value, json);
		}
	}

	class FieldsResolver : DefaultContractResolver
	{
		readonly JsonWriterSettings settings;

		public FieldsResolver(JsonWriterSettings settings)
		{
			this.settings = settings;
		}

		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			var members = new List<MemberInfo>();
			foreach (var member in objectType.GetMembers(BindingFlags.Public | BindingFlags.Instance)) {
				var property = member as PropertyInfo;
				if (member is FieldInfo || (property != null && property.GetIndexParameters().Length == 0)) {
					members.Add(member);
				}
			}
			return members;
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			var property = base.CreateProperty(member, memberSerialization);
			if (member.IsDefined(typeof(JsonIgnore), true)) {
				property.Ignored = true;
			}
			return property;
		}

		protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
		{
			var properties = base.CreateProperties(type, memberSerialization);
			if (settings != null && !string.IsNullOrEmpty(settings.TypeHintName) && settings.TypeHintPredicate != null && settings.TypeHintPredicate(type)) {
				string hint = string.IsNullOrEmpty(settings.TypeHintAssembly) ? type.FullName : type.FullName + ", " + settings.TypeHintAssembly;
				properties.Insert(0, new JsonProperty {
					PropertyName = settings.TypeHintName,
					PropertyType = typeof(string),
					DeclaringType = type,
					ValueProvider = new ConstantValueProvider(hint),
					Readable = true,
					Writable = false,
				});
			}
			return properties;
		}
	}

	class ConstantValueProvider : IValueProvider
	{
		readonly object value;

		public ConstantValueProvider(object value)
		{
			this.value = value;
		}

		public object GetValue(object target)
		{
			return value;
		}

		public void SetValue(object target, object value)
		{
		}
	}

	/// <summary>Creates objects as the type their type hint names, when it has one.</summary>
	class TypeHintConverter : JsonConverter
	{
		readonly string hintName;

		public TypeHintConverter(string hintName)
		{
			this.hintName = hintName;
		}

		public override bool CanWrite {
			get { return false; }
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType.IsClass && objectType != typeof(string) && !typeof(System.Collections.IEnumerable).IsAssignableFrom(objectType);
		}

		public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null) {
				return null;
			}
			var obj = JObject.Load(reader);
			var type = objectType;
			var hint = obj[hintName];
			if (hint != null && hint.Type == JTokenType.String) {
				var named = Type.GetType((string)hint);
				if (named != null && objectType.IsAssignableFrom(named)) {
					type = named;
				}
				obj.Remove(hintName);
			}
			var result = serializer.ContractResolver.ResolveContract(type).DefaultCreator();
			serializer.Populate(obj.CreateReader(), result);
			return result;
		}

		public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}
	}
}
