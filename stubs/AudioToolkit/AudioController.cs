// Stand-in for the audio toolkit: plays and volume changes log the sound's name; the music switch is kept.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	private static Dictionary<string, AudioItem> _items = new Dictionary<string, AudioItem>();
	private static Dictionary<string, AudioObject> _objects = new Dictionary<string, AudioObject>();
	private static bool _musicEnabled = true;
	private static string _music;

	public static AudioObject Play(string audioID)
	{
		return Play(audioID, 1f);
	}

	/// <summary>
	/// Nothing is delayed: delay is only logged and startTime is ignored. Any name gets an object,
	/// where the toolkit returns null for an unknown audio ID.
	/// </summary>
	public static AudioObject Play(string audioID, float volume, float delay = 0, float startTime = 0)
	{
		Debug.Log("[AudioController] Play " + audioID + (delay > 0f ? " after " + delay + " s" : string.Empty));
		AudioObject audioObject = GetAudioObject(audioID);
		audioObject.volume = volume;
		return audioObject;
	}

	/// <summary>
	/// Returns whether the name was ever played, not, as in the toolkit, whether anything was
	/// stopped.
	/// </summary>
	public static bool Stop(string audioID)
	{
		Debug.Log("[AudioController] Stop " + audioID);
		return _objects.ContainsKey(audioID);
	}

	public static AudioObject PlayMusic(string audioID, float volume = 1, float delay = 0, float startTime = 0)
	{
		if (!_musicEnabled)
		{
			Debug.Log("[AudioController] Music off, not playing " + audioID);
			return null;
		}

		Debug.Log("[AudioController] PlayMusic " + audioID);
		_music = audioID;
		AudioObject audioObject = GetAudioObject(audioID);
		audioObject.volume = volume;
		return audioObject;
	}

	public static bool StopMusic(float fadeOut)
	{
		Debug.Log("[AudioController] StopMusic " + _music);
		bool wasPlaying = _music != null;
		_music = null;
		return wasPlaying;
	}

	public static bool PauseMusic(float fadeOut = 0)
	{
		Debug.Log("[AudioController] PauseMusic " + _music);
		return _music != null;
	}

	public static bool UnpauseMusic(float fadeIn = 0)
	{
		Debug.Log("[AudioController] UnpauseMusic " + _music);
		return _music != null;
	}

	public static void PauseAll(float fadeOut = 0)
	{
		Debug.Log("[AudioController] PauseAll");
	}

	public static void UnpauseAll(float fadeIn = 0)
	{
		Debug.Log("[AudioController] UnpauseAll");
	}

	public static void EnableMusic(bool b)
	{
		Debug.Log("[AudioController] EnableMusic " + b);
		_musicEnabled = b;

		if (!b)
		{
			_music = null;
		}
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		Debug.Log("[AudioController] SetCategoryVolume " + name + " " + volume);
	}

	// Every name has an item with one variation, made on first request.
	public static AudioItem GetAudioItem(string audioID)
	{
		AudioItem item;
		if (!_items.TryGetValue(audioID, out item))
		{
			item = new AudioItem { subItems = new AudioSubItem[] { new AudioSubItem() } };
			_items[audioID] = item;
		}
		return item;
	}

	// One sound object per name, reused by later plays.
	private static AudioObject GetAudioObject(string audioID)
	{
		AudioObject audioObject;
		if (!_objects.TryGetValue(audioID, out audioObject) || audioObject == null)
		{
			audioObject = new GameObject(audioID).AddComponent<AudioObject>();
			_objects[audioID] = audioObject;
		}
		audioObject.pitch = 1f;
		return audioObject;
	}
}
