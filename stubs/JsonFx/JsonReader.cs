// Stand-in for JsonFx.Json: reads JSON text into a typed object (over Newtonsoft.Json).
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		private string _input;
		private JsonReaderSettings _settings;

		public JsonReader(string input, JsonReaderSettings settings)
		{
			_input = input;
			_settings = settings;
		}

		public T Deserialize<T>()
		{
			return JsonConvert.DeserializeObject<T>(_input, JsonSettings.Create(_settings.converters));
		}

		public static T Deserialize<T>(string value)
		{
			return new JsonReader(value, new JsonReaderSettings()).Deserialize<T>();
		}
	}
}
