// Stand-in for Unity's Handheld: the vibration is logged.
namespace UnityEngine
{
	public static class Handheld
	{
		public static void Vibrate()
		{
			Debug.Log("[Handheld] Vibrate");
		}
	}
}
