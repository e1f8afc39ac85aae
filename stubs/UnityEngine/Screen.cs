// Stand-in for Unity's Screen: the host sets the size.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
	}
}
