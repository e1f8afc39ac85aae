/*
 * Checks the singleton data managers and small game helpers by calling them directly instead of
 * through the screen. Where a manager's data must outlive a restart, the test saves it, restarts
 * the TestGame and reads it back, and Reset is checked the same way for its defaults. The
 * contraption test reseeds its generator to compare two runs, and the path and pricing tests set
 * the Core and Stats values that the called code reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalneRen;
using Xunit;

public class ManagerTests
{
	[Fact]
	public void ARestartKeepsWhatEachManagerSavedAndResetClearsIt()
	{
		TestGame game = new TestGame();
		game.Run("wait 1");

		// One change per manager, each saved before the restart.
		TrailData.instance.GetTrailInfo("Red").unlocked = true;
		TrailData.instance.Save();
		Settings.instance.activeTrail = "Red";
		Settings.instance.Save();
		Stats.instance.diamondsBalance = 123;
		Stats.instance.Save();
		ChallengeInfo challenge = ChallengesData.instance.GetChallengeSet("HARD").challenges[1];
		challenge.unlocked = true;
		challenge.attemptCount = 3;
		challenge.clearCount = 1;
		challenge.bestScore = 42;
		ChallengesData.instance.Save();
		// After the restart the test compares only x, y, alpha, type, mode and challenge number.
		Splatters.instance.AddSplatter(10f, 500f, 30f, 1.5f, .7f, 2, GameModes.Challenge, challenge.challengeNr);
		Splatters.instance.Save();
		DailyChallangeMananger.instance.GetTodaysChallengeData().attempts = 2;
		DailyChallangeMananger.instance.Save();

		game.Restart();
		game.Run("wait 1");

		Assert.True(TrailData.instance.GetTrailInfo("Red").unlocked);
		Assert.False(TrailData.instance.GetTrailInfo("Green").unlocked);
		Assert.Equal("Red", TrailData.instance.GetActiveTrail());
		Assert.Equal(123, Stats.instance.diamondsBalance);
		// Fetched again after the restart so the values come from the loaded data, not from the
		// object changed above.
		challenge = ChallengesData.instance.GetChallengeSet("HARD").challenges[1];
		Assert.Equal(new object[] { true, 3, 1, 42 }, new object[] { challenge.unlocked, challenge.attemptCount, challenge.clearCount, challenge.bestScore });
		Splatter splatter = Assert.Single(Splatters.instance.splatters);
		Assert.Equal(new object[] { 10f, 500f, .7f, 2, GameModes.Challenge, challenge.challengeNr }, new object[] { splatter.x, splatter.y, splatter.alpha, splatter.type, splatter.gameMode, splatter.challengeNr });
		Assert.Equal(2, DailyChallangeMananger.instance.GetTodaysChallengeData().attempts);

		// Each manager's Reset, followed by a restart, must bring back the defaults: nothing
		// unlocked, Blue as the active trail, zero balance and attempts, and no splatters.
		TrailData.instance.Reset();
		Settings.instance.Reset();
		Stats.instance.Reset();
		ChallengesData.instance.Reset();
		Splatters.instance.Reset();
		DailyChallangeMananger.instance.Reset();
		game.Restart();
		game.Run("wait 1");

		Assert.False(TrailData.instance.GetTrailInfo("Red").unlocked);
		Assert.Equal("Blue", TrailData.instance.GetActiveTrail());
		Assert.Equal(0, Stats.instance.diamondsBalance);
		challenge = ChallengesData.instance.GetChallengeSet("HARD").challenges[1];
		Assert.Equal(new object[] { false, 0, 0, 0 }, new object[] { challenge.unlocked, challenge.attemptCount, challenge.clearCount, challenge.bestScore });
		Assert.Empty(Splatters.instance.splatters);
		Assert.Equal(0, DailyChallangeMananger.instance.GetTodaysChallengeData().attempts);
	}

	[Fact]
	public void TheStateMachineRunsOnlyTheHandlerOfTheCurrentEventAndState()
	{
		List<string> ran = new List<string>();
		// Two events by two states. Handlers are added as (event, state, action), and event 1 in
		// state 1 has none, so that call must do nothing.
		StateMachine stateMachine = new StateMachine(2, 2);
		stateMachine.AddEventHandler(0, 0, () => ran.Add("event 0 in state 0"));
		stateMachine.AddEventHandler(0, 1, () => ran.Add("event 0 in state 1"));
		stateMachine.AddEventHandler(1, 0, () => ran.Add("event 1 in state 0"));

		stateMachine.state = 1;
		stateMachine.HandleEvent(0);
		stateMachine.HandleEvent(1);

		Assert.Equal(new[] { "event 0 in state 1" }, ran);
	}

	[Fact]
	public void ThePoolHandsBackWhatWasPutBackBeforeMakingMore()
	{
		int made = 0;
		// The factory counts what it makes. Two gets make two objects. After first is put back,
		// the next get returns it without a new object, and the pool's list then holds second and
		// third in that order.
		ObjectPool<object> pool = new ObjectPool<object>(() => { made++; return new object(); }, 1);

		object first = pool.GetObject();
		object second = pool.GetObject();
		pool.PutObject(first);
		object third = pool.GetObject();

		Assert.Same(first, third);
		Assert.Equal(2, made);
		Assert.Equal(new[] { second, third }, pool.objects);
	}

	[Fact]
	public void SavedDataKeepsAStringAsItIsAndAnObjectAsJson()
	{
		new TestGame();

		// A string is stored unchanged and an object is stored as JSON, which JsonFx reads back
		// into a TrailInfo. A key never saved loads as null.
		SavedData.Save("{\"kept\":\"as is\"}", "Text");
		SavedData.Save(new TrailInfo { trailId = "Fire", price = 200 }, "Object");

		Assert.Equal("{\"kept\":\"as is\"}", SavedData.Load("Text").decryptedData);
		TrailInfo trailInfo = JsonFx.Json.JsonReader.Deserialize<TrailInfo>(SavedData.Load("Object").decryptedData);
		Assert.Equal(new object[] { "Fire", 200 }, new object[] { trailInfo.trailId, trailInfo.price });
		Assert.Null(SavedData.Load("Missing"));
	}

	[Fact]
	public void ANewPlayersFirstGameStartsWithContraptions24And47()
	{
		TestGame game = new TestGame();
		// A new player's first round saves 24 as its start contraption. The first two dotted paths
		// are a line and then a circle carrying two blocks.
		game.Run("wait 3\ndown 0 -300\nwait 2");

		Assert.Equal(24, Stats.instance.previousStartContraption);
		// 24 slides a saw on a line, 47 circles two blocks
		List<Path> paths = Core.activeGizmos.OfType<Path>().Where(p => p.showDots).ToList();
		Assert.Equal(new[] { PathTypes.Line, PathTypes.Circle }, paths.Take(2).Select(p => p.pathType));
		Assert.Equal(2, Core.activeGizmos.OfType<Block>().Count(b => b.parent == paths[1]));
	}

	[Fact]
	public void ContraptionsFollowTheSeedFitTheHeightAndBuildUpwards()
	{
		TestGame game = new TestGame();
		game.Run("wait 1");
		ContraptionsManager contraptions = ContraptionsManager.instance;
		float cell = Defines.CELL_SIZE;

		// Reseeding with 7 repeats the twelve picks for a 10 cell space exactly, and those picks
		// include more than three different contraptions.
		Core.difficulty = .5f;
		contraptions.ResetContraptionRandom(7);
		int[] first = Enumerable.Range(0, 12).Select(i => contraptions.GetRandomContraption(10 * cell)).ToArray();
		contraptions.ResetContraptionRandom(7);
		Assert.Equal(first, Enumerable.Range(0, 12).Select(i => contraptions.GetRandomContraption(10 * cell)));
		Assert.True(first.Distinct().Count() > 3);

		// only 24 and 5 are three cells high; at difficulty 0 only 24 suits
		Core.difficulty = 0f;
		// Twenty picks for exactly three cells give only 24, and one point less gives -1.
		Assert.Equal(new[] { 24 }, Enumerable.Range(0, 20).Select(i => contraptions.GetRandomContraption(3 * cell)).Distinct());
		Assert.Equal(-1, contraptions.GetRandomContraption(3 * cell - 1f));

		// Building 24 at 2000 raises currentY by its three cells. With one diamond needed, it
		// places a diamond and drops the need to 0. Building 47 then adds four cells (3 + 4 = 7
		// above 2000) and no diamond.
		contraptions.currentY = 2000f;
		Core.diamondsNeeded = 1;
		int diamonds = Core.activeGizmos.OfType<Diamond>().Count();
		contraptions.CreateContraption(24);
		Assert.Equal(2000f + 3 * cell, contraptions.currentY);
		Assert.Equal(0, Core.diamondsNeeded);
		Assert.Equal(diamonds + 1, Core.activeGizmos.OfType<Diamond>().Count());
		contraptions.CreateContraption(47);
		Assert.Equal(2000f + 7 * cell, contraptions.currentY);
		Assert.Equal(diamonds + 1, Core.activeGizmos.OfType<Diamond>().Count());
	}

	[Fact]
	public void TrailPricesAndTheActiveTrailFollowBalanceAndUnlocks()
	{
		TestGame game = new TestGame();
		game.Run("wait 1");
		TrailData trails = TrailData.instance;

		// The counts reveal the prices. At 99 nothing is affordable out of 11 unlockable trails,
		// at 100 eight are, and at 300 all 11 are, so eight cost 100 and three cost more, at most
		// 300.
		Stats.instance.diamondsBalance = 99;
		Assert.Equal(0, trails.CountAffordableTrails());
		Assert.Equal(11, trails.CountUnlockableTrails());
		Stats.instance.diamondsBalance = 100;
		Assert.Equal(8, trails.CountAffordableTrails());
		Stats.instance.diamondsBalance = 300;
		Assert.Equal(11, trails.CountAffordableTrails());

		Assert.Equal(100, trails.FindLowestPriceForLockedTrail());
		// Unlocking the eight at 100 leaves three locked, the cheapest at 200, all affordable at
		// 300. With everything unlocked, the lowest price reads 0.
		foreach (TrailInfo trailInfo in trails.trails.Where(t => t.price == 100))
		{
			trailInfo.unlocked = true;
		}
		Assert.Equal(200, trails.FindLowestPriceForLockedTrail());
		Assert.Equal(200, trails.GetRandomPrizeTrail().price);
		Assert.Equal(3, trails.CountAffordableTrails());
		trails.UnlockAllTrails();
		Assert.Equal(0, trails.FindLowestPriceForLockedTrail());

		// After a Reset, a chosen trail is returned only once it is unlocked. A locked one, or
		// Random, gives Blue.
		trails.Reset();
		Settings.instance.activeTrail = "Fire";
		Assert.Equal("Blue", trails.GetActiveTrail());
		trails.GetTrailInfo("Fire").unlocked = true;
		Assert.Equal("Fire", trails.GetActiveTrail());
		Settings.instance.activeTrail = "Random";
		Assert.Equal("Blue", trails.GetActiveTrail());
	}

	[Fact]
	public void TheClearPercentageCountsClearedChallengesOfAllSetsRoundedDown()
	{
		TestGame game = new TestGame();
		game.Run("wait 1");
		ChallengesData data = ChallengesData.instance;
		List<ChallengeInfo> all = data.challengeSets.SelectMany(s => s.challenges).ToList();

		// Cleared challenges over all challenges, times 100, in integer division. One challenge
		// counts once even with clearCount 2, so it gives 100 / count, and two give 200 / count.
		Assert.Equal(0, data.CalculateClearPercentage());
		data.GetChallengeSet("SPEED").challenges[4].clearCount = 2;
		Assert.Equal(100 / all.Count, data.CalculateClearPercentage());
		data.GetChallengeSet("EASY").challenges[0].clearCount = 1;
		Assert.Equal(200 / all.Count, data.CalculateClearPercentage());
		all.ForEach(c => c.clearCount = 1);
		Assert.Equal(100, data.CalculateClearPercentage());
	}

	[Fact]
	public void AgeingFadesSplattersAndDropsTheFadedOnes()
	{
		// The list is cleared so only the two added splatters count. Ageing turns alpha .7 into
		// .65 and removes the .04 one.
		Splatters splatters = Splatters.instance;
		splatters.splatters.Clear();
		splatters.AddSplatter(0f, 100f, 0f, 1f, .7f, 0, GameModes.Normal, 0);
		splatters.AddSplatter(0f, 200f, 0f, 1f, .04f, 0, GameModes.Normal, 0);

		splatters.AgeSplatters();

		Splatter kept = Assert.Single(splatters.splatters);
		Assert.Equal(100f, kept.y);
		Assert.Equal(.65f, kept.alpha, 4);
	}

	[Fact]
	public void EachWeekdayHasItsOwnLeaderboard()
	{
		// The start date is a Monday, so seven days in a row map to the seven leaderboards in
		// weekday order.
		DateTime monday = new DateTime(2024, 1, 1);
		Leaderboards[] boards = Enumerable.Range(0, 7).Select(i => Core.FindLeaderboardForDate(monday.AddDays(i))).ToArray();

		Assert.Equal(new[] { Leaderboards.Monday, Leaderboards.Tuesday, Leaderboards.Wednesday, Leaderboards.Thursday, Leaderboards.Friday, Leaderboards.Saturday, Leaderboards.Sunday }, boards);
	}

	[Fact]
	public void TodaysDailySeedIsTheSameAllDayAndDiffersFromOtherDays()
	{
		new TestGame();
		DailyChallangeMananger daily = DailyChallangeMananger.instance;

		// The seed depends on the day only. Today gives the same seed twice and at 23:00, and 400
		// days in a row give 400 different seeds.
		int seed = daily.GetTodaysChallengeData().GetSeed();

		Assert.Equal(seed, daily.GetTodaysChallengeData().GetSeed());
		Assert.Equal(seed, new DailyChallengeData { date = DateTime.Now.Date.AddHours(23) }.GetSeed());
		DateTime date = new DateTime(2024, 1, 30);
		int[] seeds = Enumerable.Range(0, 400).Select(i => new DailyChallengeData { date = date.AddDays(i) }.GetSeed()).ToArray();
		Assert.Equal(seeds.Length, seeds.Distinct().Count());
	}

	[Fact]
	public void PolygonPathsFollowPastTheirEndAndCloseWithoutStrayPoints()
	{
		Path path = new Path();
		path.Reset();
		// An open polygon through (0,0), (100,0) and (100,100), followed with the touch at its
		// last point. The computed x must be 100, not a point past the end.
		path.ResetPolygon(0f, 0f, path.GetArray(0f, 100f, 100f), path.GetArray(0f, 0f, 100f), false);
		path.ResetMotion(PathMotionTypes.Follow, .97f, 0f);
		Gizmo gizmo = new Gizmo(GizmoTypes.Block);
		path.AddGizmo(gizmo);
		Core.touchPos = new UnityEngine.Vector2(100f, 100f);
		Core.monsterTime = 1f / 60f;
		Assert.Equal(100f, path.CalcPosition(gizmo).x);

		// a closed smooth square of 30 long sides, far from the origin
		path.ResetPolygon(0f, 0f, path.GetArray(200f, 230f, 230f, 200f), path.GetArray(200f, 200f, 230f, 230f), true, true);
		// Every point of the smoothed, closed square must stay above 190 on both axes, so none is
		// pulled toward the origin.
		Assert.All(path.points, p => Assert.True(p.x > 190f && p.y > 190f, p.x + "," + p.y));
	}

	[Fact]
	public void WrapKeepsAValueInItsRange()
	{
		// A value inside [0,360) is kept, and a negative one is moved up by the range: -.75 + 1 =
		// .25.
		Assert.Equal(359.5f, NMMath.Wrap(359.5f, 360f));
		Assert.Equal(.25f, NMMath.Wrap(-.75f, 1f));
	}

	[Fact]
	public void ALoadedSkipKeepsTheSessionRecordOnceAndIsCleared()
	{
		TestGame game = new TestGame();
		game.Run("wait 1");
		// A saved skip flag must keep the session record of 50 through the next start, and the
		// flag must then be cleared.
		Stats.instance.scoreSessionRecord = 50;
		Stats.instance.skipNextSessionReset = true;
		Stats.instance.Save();

		game.Restart();
		game.Run("wait 1");

		Assert.Equal(50, Stats.instance.scoreSessionRecord);
		Assert.False(Stats.instance.skipNextSessionReset);
	}
}
