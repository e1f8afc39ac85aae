// Stand-in for Unity's AudioSource, AudioListener, AudioClip and WWW (no sound is played).
using System.IO;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
	}

	public sealed class AudioListener : Behaviour
	{
	}

	public sealed class AudioClip : Object
	{
		public bool isReadyToPlay { get { return true; } }
	}

	// Finished at once; its audio clip is named after the file.
	public sealed class WWW
	{
		private string _url;
		private AudioClip _clip;

		public WWW(string url)
		{
			_url = url;
		}

		public bool isDone { get { return true; } }

		public AudioClip GetAudioClip()
		{
			if (_clip == null)
			{
				_clip = new AudioClip();
				_clip.name = Path.GetFileNameWithoutExtension(_url);
			}
			return _clip;
		}

		public AudioClip GetAudioClip(bool threeD)
		{
			return GetAudioClip();
		}
	}
}
