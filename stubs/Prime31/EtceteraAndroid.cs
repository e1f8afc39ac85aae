// Stand-in for the Android utility plugin: the native share sheet logs what it would share.
using UnityEngine;

namespace Prime31
{
	public class EtceteraAndroid
	{
		public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string pathToImage)
		{
			Debug.Log("[EtceteraAndroid] share \"" + text + "\" subject \"" + subject + "\" chooser \"" + chooserText + "\" image " + pathToImage);
		}
	}
}
