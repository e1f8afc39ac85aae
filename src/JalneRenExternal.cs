using System.Globalization;

public static class JalneRenExternal
{
	/// <summary>
	/// The device locale written language_COUNTRY, e.g. "es_ES".
	/// </summary>
	public static string GetSystemLanguage()
	{
		return CultureInfo.CurrentCulture.Name.Replace('-', '_');
	}
}
