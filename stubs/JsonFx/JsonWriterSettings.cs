// Stand-in for JsonFx.Json: writer settings holding the type converters.
using System.Collections.Generic;

namespace JsonFx.Json
{
	public class JsonWriterSettings
	{
		internal List<JsonConverter> converters = new List<JsonConverter>();

		public void AddTypeConverter(JsonConverter converter)
		{
			converters.Add(converter);
		}
	}
}
