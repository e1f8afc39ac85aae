// Stand-in for JsonFx.Json: the base of the project's type converters (an object turned into a dictionary and back).
using System;
using System.Collections.Generic;

namespace JsonFx.Json
{
	public abstract class JsonConverter
	{
		protected JsonConverter()
		{
		}

		public abstract bool CanConvert(Type t);

		public abstract Dictionary<string, object> WriteJson(Type type, object value);

		public abstract object ReadJson(Type type, Dictionary<string, object> value);
	}
}
