// Stand-in for Unity's Application and SystemLanguage.
using System.IO;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		public static string persistentDataPath { get; set; } = Path.GetFullPath("save");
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

		public static void Quit()
		{
			Debug.Log("[Application] Quit");
		}
	}
}
