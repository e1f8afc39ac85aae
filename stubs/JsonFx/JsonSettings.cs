// Stand-in for JsonFx.Json: the Newtonsoft.Json settings that write and read objects the way JsonFx does.
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	internal static class JsonSettings
	{
		private static WritableMembersResolver _resolver = new WritableMembersResolver();

		public static JsonSerializerSettings Create(List<JsonConverter> converters)
		{
			JsonSerializerSettings settings = new JsonSerializerSettings();
			settings.ContractResolver = _resolver;
			// Values read replace the ones a constructor made (lists are not appended to).
			settings.ObjectCreationHandling = ObjectCreationHandling.Replace;
			settings.DateParseHandling = DateParseHandling.None;

			foreach (JsonConverter converter in converters)
			{
				settings.Converters.Add(new ConverterAdapter(converter));
			}

			// Enums are written by name.
			settings.Converters.Add(new StringEnumConverter());

			return settings;
		}

		// Public fields and read-write properties; read-only properties are left out.
		private class WritableMembersResolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				PropertyInfo propertyInfo = member as PropertyInfo;

				if (propertyInfo != null && propertyInfo.GetSetMethod() == null)
				{
					property.Ignored = true;
				}

				return property;
			}
		}
	}
}
