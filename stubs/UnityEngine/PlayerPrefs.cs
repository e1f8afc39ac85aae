// Stand-in for Unity's PlayerPrefs: kept in persistentDataPath/PlayerPrefs.json, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private class Data
		{
			/// <summary>
			/// Only ints and strings are kept; Unity's PlayerPrefs also stores floats through
			/// GetFloat and SetFloat, which this stub lacks.
			/// </summary>
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		private static Data _data;
		private static string _loadedPath;

		private static string filePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		// Read again whenever the data folder has changed since the last read.
		private static Data data
		{
			get
			{
				if (_data == null || _loadedPath != Application.persistentDataPath)
				{
					_loadedPath = Application.persistentDataPath;
					_data = File.Exists(filePath) ? JsonConvert.DeserializeObject<Data>(File.ReadAllText(filePath)) : new Data();
				}
				return _data;
			}
		}

		private static void Write()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(filePath, JsonConvert.SerializeObject(data, Formatting.Indented));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int value;
			return data.ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return data.strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			DeleteFrom(key);
			data.ints[key] = value;
			Write();
		}

		public static void SetString(string key, string value)
		{
			DeleteFrom(key);
			data.strings[key] = value;
			Write();
		}

		public static bool HasKey(string key)
		{
			return data.ints.ContainsKey(key) || data.strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			DeleteFrom(key);
			Write();
		}

		// Every change is already on disk.
		public static void Save()
		{
		}

		private static void DeleteFrom(string key)
		{
			data.ints.Remove(key);
			data.strings.Remove(key);
		}
	}
}
