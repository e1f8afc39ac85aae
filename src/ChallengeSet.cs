/*
 * Keeps a set's challenges both in order and in a lookup by challenge id.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class ChallengeSet
{
	public string challengeSetId;
	public List<ChallengeInfo> challenges = new List<ChallengeInfo>();
	public Dictionary<string, ChallengeInfo> challengesById = new Dictionary<string, ChallengeInfo>();
}
