/*
 * Holds one splatter's placement, look, creation time, game mode and challenge number.
 */
using UnityEngine;

public class Splatter
{
	public float x;
	public float y;
	public float rotation;
	public float size;
	public float alpha;
	public int type;

    public System.DateTime createdOn;
    public GameModes gameMode;
    public int challengeNr;
	
	public Splatter ()
	{
	}
}
