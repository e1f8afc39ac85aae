/*
 * Holds the app's version string and build number as compile-time constants.
 */
using UnityEngine;

namespace JalneRen
{
	public class Version
	{
		public const string versionNr = "1.1";
		public const int buildNr = 32;

		public Version ()
		{
		}
	}
}
