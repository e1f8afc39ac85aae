// Stand-in for the audio toolkit: one variation of a sound and its clip.
using UnityEngine;

public class AudioSubItem
{
	public AudioClip Clip;
}
