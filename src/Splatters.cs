using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Remembers the blood splatters left where the player died, per game mode and challenge, so the
/// next games show them on the course again. They fade a little before every new game and are
/// dropped once faded out.
/// </summary>
public class Splatters
{
	private static Splatters _instance;

	public static Splatters instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Splatters();
			}
			return _instance;
		}
	}

	private const string _key = "Splatters";

	// A new splatter (alpha 0.7) is gone after 14 games.
	private const float _fadePerGame = 0.05f;
	private const float _minAlpha = 0.01f;

	public List<Splatter> splatters = new List<Splatter>();

	public void AddSplatter(float x, float y, float rotation, float size, float alpha, int type, GameModes mode, int challengeNr)
	{
		Splatter splatter = new Splatter();
		splatter.x = x;
		splatter.y = y;
		splatter.rotation = rotation;
		splatter.size = size;
		splatter.alpha = alpha;
		splatter.type = type;
		splatter.createdOn = DateTime.Now;
		splatter.gameMode = mode;
		splatter.challengeNr = challengeNr;
		splatters.Add(splatter);
	}

	public void AgeSplatters()
	{
		for (int i = splatters.Count - 1; i >= 0; i--)
		{
			splatters[i].alpha -= _fadePerGame;
			if (splatters[i].alpha < _minAlpha)
			{
				splatters.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Missing or unreadable data starts with no splatters.
	/// </summary>
	public void Load()
	{
		splatters.Clear();

		SavedData savedData = SavedData.Load(_key);
		if (savedData != null)
		{
			try
			{
				JsonReaderSettings settings = new JsonReaderSettings();
				settings.AddTypeConverter(new DateTimeConverter());
				JsonReader reader = new JsonReader(savedData.decryptedData, settings);
				splatters.AddRange(reader.Deserialize<Splatter[]>());
			}
			catch (Exception e)
			{
				Debug.Log(string.Empty + e);
				splatters.Clear();
			}
		}
	}

	public void Save()
	{
		StringBuilder sb = new StringBuilder();
		JsonWriterSettings settings = new JsonWriterSettings();
		settings.AddTypeConverter(new DateTimeConverter());
		JsonWriter writer = new JsonWriter(sb, settings);
		writer.Write(splatters);
		SavedData.Save(sb.ToString(), _key);
	}

	public void Reset()
	{
		splatters.Clear();
		Save();
	}
}
