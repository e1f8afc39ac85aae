using System.Text;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// JSON text kept in PlayerPrefs under its key.
/// </summary>
public class SavedData
{
	public string decryptedData;

	public static SavedData Load(string key)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return null;
		}

		SavedData savedData = new SavedData();
		savedData.decryptedData = PlayerPrefs.GetString(key);
		return savedData;
	}

	/// <summary>
	/// A string is stored as it is; any other object is written as JSON first.
	/// </summary>
	public static void Save(object data, string key)
	{
		string json = data as string;
		if (json == null)
		{
			StringBuilder sb = new StringBuilder();
			JsonWriter writer = new JsonWriter(sb, new JsonWriterSettings());
			writer.Write(data);
			json = sb.ToString();
		}

		PlayerPrefs.SetString(key, json);
		PlayerPrefs.Save();
	}
}
