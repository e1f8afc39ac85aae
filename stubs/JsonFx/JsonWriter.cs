// Stand-in for JsonFx.Json: writes an object as JSON text into a StringBuilder (over Newtonsoft.Json).
using System.Text;
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonWriter
	{
		private StringBuilder _output;
		private JsonWriterSettings _settings;

		public JsonWriter(StringBuilder output, JsonWriterSettings settings)
		{
			_output = output;
			_settings = settings;
		}

		public void Write(object value)
		{
			_output.Append(JsonConvert.SerializeObject(value, JsonSettings.Create(_settings.converters)));
		}
	}
}
