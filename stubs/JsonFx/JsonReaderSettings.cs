// Stand-in for JsonFx.Json: reader settings holding the type converters.
using System.Collections.Generic;

namespace JsonFx.Json
{
	public class JsonReaderSettings
	{
		internal List<JsonConverter> converters = new List<JsonConverter>();

		public void AddTypeConverter(JsonConverter converter)
		{
			converters.Add(converter);
		}
	}
}
