// Stand-in for Unity's Application and SystemLanguage.
using System.IO;

namespace UnityEngine
{
	// The device languages the game has texts for, and one it has none for.
	public enum SystemLanguage
	{
		Dutch, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, ChineseSimplified,
		ChineseTraditional, Unknown
	}

	public static class Application
	{
		public static string persistentDataPath { get; set; } = Path.GetFullPath("save");
		// The device's language: English unless a test sets another.
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static bool isEditor { get { return false; } }

		public static void OpenURL(string url)
		{
			Debug.Log("[Application] OpenURL " + url);
		}

		// Nothing is rendered: the screenshot is an empty placeholder file.
		public static void CaptureScreenshot(string filename)
		{
			string path = Path.Combine(persistentDataPath, filename);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, new byte[0]);
			Debug.Log("[Application] CaptureScreenshot " + path);
		}
	}
}
