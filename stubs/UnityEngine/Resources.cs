// Stand-in for Unity's Resources: files under Resources.rootPath, .txt/.json/.bytes as TextAsset, .ttf/.otf as Font.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static string rootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			foreach (string ext in new string[] { ".txt", ".json", ".bytes" })
			{
				string file = Path.Combine(rootPath, path + ext);
				if (File.Exists(file))
				{
					return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
				}
			}
			foreach (string ext in new string[] { ".ttf", ".otf" })
			{
				if (File.Exists(Path.Combine(rootPath, path + ext)))
				{
					return new Font(Path.GetFileName(path));
				}
			}
			return null;
		}

		/// <summary>
		/// A same-named text file hides a font here, so asking for Font gives null where Unity
		/// would return the font.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object obj = Load(path);
			return systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
		}
	}
}
