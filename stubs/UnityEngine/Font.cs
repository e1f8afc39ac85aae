// Stand-in for Unity's Font, FontStyle and TextAlignment.
namespace UnityEngine
{
	public enum FontStyle
	{
		Normal
	}

	public enum TextAlignment
	{
		Left,
		Center
	}

	public sealed class Font : Object
	{
		public Font(string name)
		{
			this.name = name;
		}

		// Glyphs are never rendered, so there is nothing to prepare.
		public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal)
		{
		}
	}
}
