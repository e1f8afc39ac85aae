/*
 * Holds the player's preferences in a lazily created singleton that is persisted as JSON through
 * SavedData under one key. Load replaces the singleton with the stored copy or with defaults, Save
 * writes the current object, and Reset writes defaults.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using JsonFx.Json;

public enum QualityLevel
{
    Low,
    High
}

public class SplatterColors {
    /// <summary>
    /// Integer ids 0 to 5 for the colors, with nrOfSplatterColors giving their count of 6.
    /// </summary>
    public const int Red = 0, Green = 1, Blue = 2, Yellow = 3, Purple = 4, Rainbow = 5, nrOfSplatterColors = 6;
}

public class Settings
{
    // --- Singleton ---

    private static Settings _instance;

    public static Settings instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Settings();
            }
            return _instance;
        }
    }

    private const string _key = "Settings";
    //general
    public bool soundFxOn = true;
    public bool musicOn = true;
    public QualityLevel qualityLevel = QualityLevel.High;
    public string language = string.Empty;
    public bool hapticOn = true;

    // general - reminders
    public bool giftRemindersOn = false;
    public bool dailyChallangeRemindersOn = false;

    //ingame
    public string activeTrail;
    public bool randomizeTrail = false;
    public int splatterColor;
    public string currentChallengeSet;
    public bool dontShowDailyChallengeRules;

    /// <summary>
    /// A missing save or a deserialization error yields a fresh default instance, and the new
    /// instance's music setting is then pushed to AudioController. Because _instance is replaced,
    /// earlier references go stale, so read Settings.instance again after Load.
    /// </summary>
    public void Load()
    {
        SavedData savedData = SavedData.Load(_key);
        if (savedData != null)
        {
            try
            {
                _instance = JsonReader.Deserialize<Settings>(savedData.decryptedData);
            }
            catch (Exception error)
            {
                Debug.Log(string.Empty + error);
                _instance = new Settings();
            }
        }
        else
        {
            _instance = new Settings();
        }

        AudioController.EnableMusic(instance.musicOn);
    }

    public void Save()
    {
        SavedData.Save(this, _key);
    }

    /// <summary>
    /// Replaces the singleton with defaults and persists them at once.
    /// </summary>
    public void Reset()
    {
        _instance = new Settings();
        _instance.Save();
    }
}
