/*
 * Integer constants for the four medal ranks and the rank states; NrOfRankStates counts Once,
 * Cleared and Complete, not None.
 */
using UnityEngine;

public class Ranks {
	public const int Bronze = 0;
	public const int Silver = 1;
	public const int Gold = 2;
	public const int Diamond = 3;
	public const int NrOfRanks = 4;
}

public class Rank_States {
	public const int None = -1;
	public const int Once = 0;
	public const int Cleared = 1;
	public const int Complete = 2;
	public const int NrOfRankStates = 3;
}
