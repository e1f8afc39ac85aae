// Stand-in for the cross-promotion news client: its calls log.
using UnityEngine;

public class NoodleNewsClient
{
	public static void StartSession(string store)
	{
		Debug.Log("[NoodleNewsClient] StartSession " + store);
	}

	public static void ShowCreative()
	{
		Debug.Log("[NoodleNewsClient] ShowCreative");
	}

	public static void ShowMoreGames()
	{
		Debug.Log("[NoodleNewsClient] ShowMoreGames");
	}
}
