// Stand-in for JsonFx.Json: lets a JsonFx converter take part in Newtonsoft.Json serialization.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
	internal class ConverterAdapter : Newtonsoft.Json.JsonConverter
	{
		private JsonConverter _converter;

		public ConverterAdapter(JsonConverter converter)
		{
			_converter = converter;
		}

		public override bool CanConvert(Type objectType)
		{
			return _converter.CanConvert(objectType);
		}

		public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
		{
			serializer.Serialize(writer, _converter.WriteJson(value.GetType(), value));
		}

		public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			return _converter.ReadJson(objectType, (Dictionary<string, object>)ToPlain(JToken.Load(reader)));
		}

		// Objects become dictionaries, arrays lists, numbers long or double.
		private static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					foreach (JProperty property in ((JObject)token).Properties())
					{
						dictionary[property.Name] = ToPlain(property.Value);
					}
					return dictionary;
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach (JToken item in (JArray)token)
					{
						list.Add(ToPlain(item));
					}
					return list;
				default:
					return ((JValue)token).Value;
			}
		}
	}
}
