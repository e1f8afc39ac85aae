using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game state shared by all gameplay code: frame times, touch, scroll offset, scale and grid
/// metrics, pulse clocks, the active challenge and the registry of live gizmos.
/// </summary>
public static class Core
{
	public static float time;
	public static float monsterTime;

	public static Vector2 touchPos;
	public static Vector2 touchPosOld;
	public static Vector2 touchPosScreen;
	public static bool touched;

	public static Vector2 offset;

	public static float gameScale = 1f;
	public static float gameScaleInv = 1f;
	public static float gameWidth;
	public static float gameHeight;
	public static float gameHalfWidth;
	public static float gameHalfHeight;
	public static float gameLoopWidth;
	public static int cellsWide;
	public static int cellsHigh;

	public static float monsterMouthY;

	public static float diamondCollectX;
	public static float diamondCollectY;

	public static float pulse_normal;
	public static float pulse_phased;

	public static float speedModifier;
	public static float difficulty;
	public static int diamondsNeeded;
	public static int activeSeed;

	public static bool screenshotMode;
	public static bool showDemoHand;
	public static bool doClearedAnimation;

	public static FContainer baseLayer;
	public static FContainer shadowLayer;
	public static FContainer markerLayer;

	public static ChallengeInfo activeChallenge;
	public static DailyChallengeData currentDailyChallange;

	public static List<Gizmo> activeGizmos;
	public static ObjectPool<ScoreMarker> scoreMarkers;
	private static ObjectPool<LevelEnd> _levelEnds;

	/// <summary>
	/// World y of the top and bottom screen edges. The camera sits at -offset.y * gameScaleInv
	/// screen points and the game stage is scaled by gameScale.
	/// </summary>
	public static float topVisibleY
	{
		get { return -offset.y * gameScaleInv * gameScaleInv + gameHalfHeight; }
	}

	public static float bottomVisibleY
	{
		get { return -offset.y * gameScaleInv * gameScaleInv - gameHalfHeight; }
	}

	/// <summary>
	/// Called once the game's size is known, since the markers are as wide as the game.
	/// </summary>
	public static void Init()
	{
		activeGizmos = new List<Gizmo>();
		scoreMarkers = new ObjectPool<ScoreMarker>(() => new ScoreMarker(), 5);
		_levelEnds = new ObjectPool<LevelEnd>(() => new LevelEnd(), 2);
	}

	/// <summary>
	/// pulse_normal counts cycles at one a second. pulse_phased follows it but eases through each
	/// cycle, pausing on every whole number.
	/// </summary>
	public static void CalcPulses(float time)
	{
		pulse_normal += time;

		float whole = Mathf.Floor(pulse_normal);
		pulse_phased = whole + NMMath.S_curve(pulse_normal - whole);
	}

	public static void AddLevelEnd(float y, Game game, string text, int levelNr)
	{
		LevelEnd levelEnd = _levelEnds.GetObject();
		levelEnd.Reset();
		levelEnd.SetupLevelEnd(y, game, text, levelNr);
		markerLayer.AddChild(levelEnd);
		activeGizmos.Add(levelEnd);
	}

	public static void AddScoreMarker(float y, Game game, string text)
	{
		ScoreMarker scoreMarker = scoreMarkers.GetObject();
		scoreMarker.Reset();
		scoreMarker.SetupScoreMarker(y, game, text);
		markerLayer.AddChild(scoreMarker);
		activeGizmos.Add(scoreMarker);
	}

	/// <summary>
	/// Takes the gizmo, and a monster's shadow, off the screen and out of its path; level ends and
	/// score markers go back to their pools.
	/// </summary>
	public static void RemoveGizmo(Gizmo gizmo)
	{
		activeGizmos.Remove(gizmo);

		if (gizmo.parent != null)
		{
			gizmo.parent.RemoveGizmo(gizmo);
		}
		else
		{
			gizmo.RemoveFromContainer();
		}

		MonsterGizmo monster = gizmo as MonsterGizmo;
		if (monster != null && monster.shadow != null)
		{
			monster.shadow.RemoveFromContainer();
			monster.shadow = null;
		}

		if (gizmo is LevelEnd)
		{
			_levelEnds.PutObject((LevelEnd)gizmo);
		}
		else if (gizmo is ScoreMarker)
		{
			scoreMarkers.PutObject((ScoreMarker)gizmo);
		}
	}

	public static void RemoveAllGizmos()
	{
		for (int i = activeGizmos.Count - 1; i >= 0; i--)
		{
			RemoveGizmo(activeGizmos[i]);
		}
	}

	/// <summary>
	/// Each weekday has its own daily challenge leaderboard; they are in DayOfWeek order, Sunday first.
	/// </summary>
	public static Leaderboards FindLeaderboardForDate(DateTime date)
	{
		return Leaderboards.Sunday + (int)date.DayOfWeek;
	}
}
