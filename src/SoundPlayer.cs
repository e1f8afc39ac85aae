/*
 * Wraps AudioController behind a lazily created singleton component and can replace clips in its
 * items with sound files from disk. The instance getter creates the host GameObject, and Init
 * later equips it with an AudioSource and an AudioListener. ReloadSounds lists a folder, filters
 * the files by extension and starts one loadFile coroutine per file. Each coroutine derives an
 * item name and a sub-item index from the file name and assigns the loaded clip. The other methods
 * forward playback, pause and volume calls.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using System.IO;

public class SoundPlayer : MonoBehaviour
{

    static SoundPlayer _instance;
    FileInfo[] files;
    

    public GameObject _soundPlayerGameObject;
    public GameObject soundPlayerGameObject
    {
        set
        {
            _soundPlayerGameObject = value;
        }
        get
        {
            return _soundPlayerGameObject;
        }
    }

    public static SoundPlayer instance
    {
        get
        {
            // First access creates the host GameObject; _instance is assigned nowhere else.
            if (_instance == null)
            {
                GameObject go = new GameObject("SoundPlayer");
                _instance = go.AddComponent<SoundPlayer>();
                _instance.soundPlayerGameObject = go;
            }

            return _instance;
        }
    }

    AudioSource _soundSource;

    string[] fileTypes = new string[]{"ogg", "wav"};

    string absolutePath = "./";

    /// <summary>
    /// Relies on _soundPlayerGameObject, which the instance getter sets; the editor reads files
    /// from Assets/, while builds read from the working directory.
    /// </summary>
    public void Init()
    {
        _soundSource = _soundPlayerGameObject.AddComponent<AudioSource>();

        AudioListener listener = _soundPlayerGameObject.AddComponent<AudioListener>();

        if (Application.isEditor)
        {
            absolutePath = "Assets/";
        }
    }

    private void ReloadSounds ()
	{
		// Init must run first so that the editor folder applies; only the folder's top level is
		// listed.
		DirectoryInfo dir = new DirectoryInfo(absolutePath);
		files = dir.GetFiles();

        foreach (FileInfo f in files)
        {
            if (ValidFileType(f.FullName))
            {
                Debug.Log ("Start loading "+f.FullName);
                StartCoroutine (loadFile (f.FullName));
            }
        }
	}

    bool ValidFileType(string filename)
    {
        // Any path containing .meta is rejected, so x.meta.ogg is skipped; otherwise the name must
        // end with .ogg or .wav.
        foreach (string s in fileTypes)
        {
            if (filename.IndexOf(".meta") > -1)
            {
                return false;
            }

            if (filename.EndsWith("." + s))
			{
				return true;
			}
        }

		return false;
	}

    bool IsInt (string str)
    {
        int x;

        return int.TryParse (str, out x);
        
    }

	IEnumerator loadFile(string path)
	{
		WWW www = new WWW("file://" + path);
		AudioClip myAudioClip = www.GetAudioClip();

		// Yields until the clip reports it is ready, then takes a 2D copy via GetAudioClip(false).
		while (!myAudioClip.isReadyToPlay)
			yield return www;

        AudioClip clip = www.GetAudioClip(false);

        
        // Strips the folders (either separator) and the extension, so Assets/door_open_2.ogg
        // becomes door_open_2.
        string[] parts = path.Split('\\');

		clip.name = parts[parts.Length-1];

		parts = clip.name.Split ('.');

		clip.name = parts[parts.Length-2];

		parts = clip.name.Split ('/');

		clip.name = parts[parts.Length - 1];

		// The underscore segments give a base name and an optional trailing index; number stays 0
		// when the last segment is not an integer.
		parts = clip.name.Split ('_');

		int number = 0;
		string name = null;

		
		// With three or more segments only the last three are used: door_open_2 gives the name
		// door_open and number 2, while a_b_c_d gives b_c_d with number 0.
		if (parts.Length > 2)
		{
            if (IsInt (parts[parts.Length - 1]))
            {
                number = System.Convert.ToInt32 (parts[parts.Length - 1]);
            }

			name = parts[parts.Length - 3] + "_" + parts[parts.Length - 2] + (IsInt (parts[parts.Length - 1]) ? "" : "_" + parts[parts.Length - 1]); 

			Debug.Log ("Replacing audio item: " + name + "_" + number);
		}
		else
		if (parts.Length > 1)
        {
		    // With two segments, hit_3 gives hit and 3, while hit_big keeps the whole name with
		    // number 0.
		    if (IsInt (parts[parts.Length - 1]))
		    {
			    number = System.Convert.ToInt32 (parts[parts.Length - 1]);
                
                name = parts[parts.Length - 2];

                Debug.Log ("Replacing audio item: " + name + "_" + number);
		    }
            else
            {
                name = parts[parts.Length - 2] + "_" + parts[parts.Length - 1];

                Debug.Log ("Replacing audio item: " + name);
            }
		}
		else
        {
			number = 0;
			name = parts [parts.Length - 1];
			
			
			Debug.Log ("Replacing audio item: " + name);
		}

		// Tries the base name first and replaces sub-item number if it exists; if no item has that
		// name, it retries with name_number and replaces that item's first sub-item.
		AudioItem item = AudioController.GetAudioItem(name);

		if (item != null)
		{
			if (number < item.subItems.Length)
			{
				item.subItems[number].Clip = clip;

				Debug.Log ("Replacement succesful!");
			}
			else
			{
				Debug.Log ("Can't find sub item: "+number);
			}
		}
		else
        {
			item = AudioController.GetAudioItem(name + "_" + number);

			if (item != null)	
			{
				item.subItems[0].Clip = clip;
				
				Debug.Log ("Replacement succesful!");
			}
			else
            {
				Debug.Log ("Can't find audio item: "+name);
			}
		}
	}

    public void SetVolume (string categoryId, float volume)
    {
        AudioController.SetCategoryVolume(categoryId, volume);
    }

    public void Pause()
    {
        AudioController.PauseAll(0.5f);
    }

    public void Resume ()
    {
        AudioController.UnpauseAll(0.5f);
    }

    public void PlayMusic (string soundId, float delay = 0)
    {
        AudioController.PlayMusic(soundId, 1, delay);
    }

    public void PauseMusic ()
    {
        AudioController.PauseMusic(0.5f);
    }

    public void ResumeMusic ()
    {
        AudioController.UnpauseMusic( 0.5f);
    }

    public void StopMusic()
    {
        AudioController.StopMusic(0.5f);
    }

	public void PlaySound(string soundId)
	{
        AudioController.Play (soundId);
	}

	public void StopSound(string soundId)
	{
        AudioController.Stop(soundId);
	}

    public void PlaySound(string soundId, float pitch, float volume = 1)
    {
        AudioObject source = AudioController.Play (soundId);

        // Play may return null, and then pitch and volume are not applied.
        if (source != null)
        {
            source.pitch = pitch;
            source.volume = volume;
                
        }
    }

    public void PlaySoundDelayed(string soundId, float delay)
    {
        AudioController.Play (soundId, 1, delay);
    }

    public void PlaySoundDelayed(string soundId, float delay, float pitch)
    {
        AudioObject source = AudioController.Play (soundId, 1, delay);

        if (source != null)
        {
            source.pitch = pitch;
            
        }
    }

    public void SetSoundVolume (float volume)
    {
        AudioController.SetCategoryVolume ("Sound FXs", volume);
    }

    public void SetMusicVolume(float volume)
    {
        AudioController.SetCategoryVolume ("Music", volume);
    }

    
}
