/*
 * Holds one challenge's identity, its unlock state and counts, and its play settings.
 */
using UnityEngine;
using MiniJSON;

public class ChallengeInfo
{
	public string challengesSetId;
	public string challengeId;
	public int challengeNr;
	public bool unlocked;
	public int attemptCount;
	public int clearCount;
	public int bestScore;
	public int length;
	public int seed;
	public int speed;
	public float spacing;
	public float difficulty;
	public string contraptions;
}
