// Stand-in for Unity's TextAsset and Texture.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private byte[] _bytes;

		public TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			_bytes = bytes;
		}

		public byte[] bytes { get { return _bytes; } }

		public string text { get { return Encoding.UTF8.GetString(_bytes); } }
	}

	/// <summary>
	/// Unlike Unity's Texture, this one has no width or height.
	/// </summary>
	public class Texture : Object
	{
	}
}
