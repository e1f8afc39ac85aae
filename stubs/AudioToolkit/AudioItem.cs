// Stand-in for the audio toolkit: a named sound with its variations.
public class AudioItem
{
	public AudioSubItem[] subItems;
}
