using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

public class NormalGameTests
{
	// The game's shared random source, fixed so that the course and the effects are the same on every run.
	static void Seed(int seed)
	{
		typeof(NMRandom).GetField("_randomSource", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Random(seed));
	}

	// Finger down low on the menu, held until the round plays, then moved up by 5 points every 0.2 s.
	static string SlowRound(float x, int moves)
	{
		StringBuilder commands = new StringBuilder("wait 3\ndown " + x + " -300\nwait 2\n");
		for (int i = 1; i <= moves; i++)
		{
			commands.Append("move " + x + " " + (-300 + i * 5) + "\nwait 0.2\n");
		}
		return commands.ToString();
	}

	[Fact]
	public void ARoundEndsOnTheScoreBoardIsKeptAfterARestartAndAJumpEndsTheNext()
	{
		TestGame game = new TestGame();
		Seed(1);
		game.Run(SlowRound(0, 40) + "up\nwait 4");
		int score = Stats.instance.scoreLast;
		Assert.True(score > 0);
		string screen = game.Screen();
		Assert.Matches("  ScoreBoard .*\n(    .*\n)*?    FLabel .*\"" + score + "\"", screen);
		Assert.Contains("\"BEST: " + score + "\"", screen);
		Assert.Contains("GAME COMPLETION: ", screen);

		game.Restart();
		game.Run("wait 3");
		Assert.Equal(1, Stats.instance.gamesPlayed);
		Assert.Equal(score, Stats.instance.scoreRecord);
		Assert.Equal(score, Stats.instance.recentScores[0]);

		// Lifted and put down 200 points away at once: the round ends without the release's grace time.
		game.Run("down 0 -300\nwait 3\nup\ndown 200 -300\nwait 0.05");
		Assert.Equal(2, Stats.instance.gamesPlayed);
	}

	[Fact]
	public void TheScoreIsTheFingersBestHeightAndPassesTheRecordMarkerThere()
	{
		TestGame game = new TestGame();
		Seed(2);
		game.Run("wait 3");
		// A record of 10 puts its marker at 10 score steps (32 points each) above the start.
		Stats.instance.scoreRecord = 10;
		game.Run("down 250 -300");
		for (int frame = 0; frame < 600 && !game.log.ToString().Contains("Record_Marker_Hit"); frame++)
		{
			game.scene.Wait(Scene.FRAME_TIME);
		}
		Assert.Contains("Record_Marker_Hit", game.log.ToString());
		Assert.Equal(10, Stats.instance.scoreGame);
		Assert.Equal(10, (int)(Core.touchPos.y / 32f));

		game.Run("move 250 -400\nwait 0.1\nmove 250 -500\nwait 0.1");
		Assert.True(Core.touchPos.y / 32f < 10f);
		Assert.Equal(10, Stats.instance.scoreGame);
	}

	[Fact]
	public void ABiteEndsTheRoundAndItsSplattersShowInTheNextRound()
	{
		TestGame game = new TestGame();
		Seed(3);
		game.Run("wait 3");
		// Not a new player, and the first contraption is the one that chases the finger.
		Stats.instance.scoreRecord = 100;
		Stats.instance.previousStartContraption = 6;
		game.Run("down 0 -300\nwait 10");
		Assert.Contains("Play Hit", game.log.ToString());
		Assert.DoesNotContain("Play Release", game.log.ToString());
		Assert.Equal(1, Stats.instance.gameOverBitten);
		Assert.Equal(1, Stats.instance.gamesPlayed);
		float biteY = Stats.instance.scoreLast * 32f;
		Assert.Contains(Splatters.instance.splatters, s => Mathf.Abs(s.y - biteY) < 80f);

		game.Restart();
		Seed(3);
		game.Run("wait 3\ndown 0 -300\nwait 1");
		Assert.Contains("BloodSplatter", game.Screen());
	}

	[Fact]
	public void LiftingEndsTheRoundOnlyAfterAQuarterSecond()
	{
		TestGame game = new TestGame();
		Seed(4);
		game.Run("wait 3\ndown 0 -300\nwait 3\nup\nwait 0.1\ndown 0 -300\nwait 1\nup\nwait 0.2");
		Assert.Equal(0, Stats.instance.gamesPlayed);
		game.Run("wait 0.1");
		Assert.Equal(1, Stats.instance.gamesPlayed);
		Assert.Contains("Play Release", game.log.ToString());
	}

	[Fact]
	public void RecordsMedalsAndStreaksFollowTheScores()
	{
		TestGame game = new TestGame();
		Seed(5);
		string round = "wait 3\ndown 0 -300\nwait 2.5";
		string end = "up\nwait 5";

		game.Run(round);
		Stats.instance.scoreGame = 300;
		game.Run(end);
		string screen = game.Screen();
		Assert.Contains("Medal_Bronze", screen);
		Assert.Contains("\"BEST: 300\"", screen);

		game.Run(round);
		Stats.instance.scoreGame = 600;
		game.Run(end);
		screen = game.Screen();
		Assert.Contains("Medal_Silver", screen);
		Assert.Contains("\"NEW RECORD!\"", screen);
		Assert.Equal(new[] { 1, 1, 0, 0 }, Stats.instance.medalsCollected);
		Assert.Equal(2, Stats.instance.medalStreakRecord);
		Assert.Equal(2, Stats.instance.increasingRankStreakRecord);

		game.Run(round + "\n" + end);
		Assert.DoesNotContain("Medal_", game.Screen());
		Assert.Equal(0, Stats.instance.medalStreak);
		Assert.Equal(new[] { 0, 0, 0, 0 }, Stats.instance.medalStreaks);
		Assert.Equal(600, Stats.instance.scoreRecord);
		Assert.Equal(300.0, Stats.instance.scoreAverage, 3);
		Assert.Equal(new[] { 300, 600, 0 }, new[] { Stats.instance.recentScores[0], Stats.instance.recentScores[1], Stats.instance.recentScores[2] });
	}

	[Fact]
	public void OnAWiderScreenTheCellsShownFollowTheGameScale()
	{
		TestGame game = new TestGame();
		Screen.width = 750;
		game.Run("wait 3");
		// ten cells of 64 fill the 750 wide screen, so its 1136 points show 969 world points: 15 cells, and 4 more
		Assert.Equal(19, Core.cellsHigh);
	}
}
