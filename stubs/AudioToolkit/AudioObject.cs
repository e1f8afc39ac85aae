// Stand-in for the audio toolkit: a playing sound whose pitch and volume can be changed.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
	public float pitch { get; set; } = 1f;
	public float volume { get; set; } = 1f;
}
