using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class DailyAndChallengeTests
{
	// A short round: the finger goes down low on the screen, holds three seconds and lets go.
	const string Round = "down 0 -200\nwait 3\nup\nwait 5";

	// Presses the node on the line with the last mark, found after lines with the earlier marks in turn.
	static void Tap(TestGame game, params string[] marks)
	{
		int mark = 0;
		foreach (string line in game.Screen().Split('\n'))
		{
			if (line.Contains(marks[mark]) && ++mark == marks.Length)
			{
				Match match = Regex.Match(line, @"\((-?\d+),(-?\d+)\)");
				game.Run("down " + match.Groups[1].Value + " " + match.Groups[2].Value + "\nwait 0.1\nup\nwait 2");
				return;
			}
		}
		throw new Exception("not on the screen: " + string.Join(" / ", marks));
	}

	// The obstacles of the run: the kinds of gizmo in order, then the contraptions' tops (world y); a diamond's
	// spot gets an end of its own, so each top is counted once.
	static string Contraptions(TestGame game)
	{
		string[] skipped = { "Path", "Diamond", "LevelEnd", "ScoreMarker", "RemoteScoreMarker", "ContraptionEnd" };
		List<string> gizmos = new List<string>();
		SortedSet<int> tops = new SortedSet<int>();
		string section = game.Screen().Split(new[] { "stage Game" }, StringSplitOptions.None)[1].Split(new[] { "stage ClippedGui" }, StringSplitOptions.None)[0];
		foreach (string line in section.Split('\n'))
		{
			Match match = Regex.Match(line, @"^\s*(\w+) \((-?\d+),(-?\d+)\)");
			Type type = match.Success ? typeof(Gizmo).Assembly.GetType(match.Groups[1].Value) : null;
			if (type == typeof(ContraptionEnd))
			{
				tops.Add(int.Parse(match.Groups[3].Value));
			}
			else if (type != null && typeof(Gizmo).IsAssignableFrom(type) && !skipped.Contains(type.Name))
			{
				gizmos.Add(type.Name);
			}
		}
		return string.Join(",", gizmos) + " | " + string.Join(",", tops);
	}

	// Opens the daily dialog from the menu and plays today's challenge with a short round.
	static void PlayDaily(TestGame game)
	{
		Tap(game, " Button_Daily");
		Tap(game, "\"PLAY\"");
		game.Run("wait 1\n" + Round);
	}

	[Fact]
	public void TodaysChallengeIsPlayedTwiceWithTheSameContraptionsAndKeptAfterARestart()
	{
		TestGame game = new TestGame();
		game.Run("wait 3\n" + Round);

		Tap(game, " Button_Daily");
		Tap(game, "DialogDailyRules", " Checkbox_Off");
		Tap(game, "DialogDailyRules", " Button_Close");
		Tap(game, "\"PLAY\"");
		game.Run("wait 1\ndown 260 -300\nwait 5");
		string first = Contraptions(game);
		game.Run("up\nwait 6");
		Assert.Contains("\"x20 RETRY\"", game.Screen());

		// The second attempt through the rewarded ad.
		Tap(game, "\"RETRY\"");
		game.Run("wait 1\ndown 260 -300\nwait 5");
		Assert.Equal(first, Contraptions(game));
		Assert.True(first.Split('|')[1].Split(',').Length >= 2, first);
		game.Run("up\nwait 6");
		Assert.Contains("\"x100 RETRY\"", game.Screen());
		int record = Core.currentDailyChallange.record;
		Assert.True(record > 0);
		Assert.Contains("[Social] ReportScore " + record + " to YOUR_LEADERBOARD_ID_" + DateTime.Now.DayOfWeek.ToString().ToUpper(), game.log.ToString());

		game.Restart();
		game.Run("wait 3");
		Tap(game, " Button_Daily");
		string screen = game.Screen();
		Assert.DoesNotContain("DialogDailyRules", screen);
		Assert.Contains("\"YOUR SCORE: " + record + "\"", screen);
		Assert.Contains("\"DAILY STREAK: 1\"", screen);
		Assert.Contains("\"x100 RETRY\"", screen);
	}

	[Fact]
	public void TheThirdAttemptCostsDiamondsAndThenTheDayIsClosed()
	{
		TestGame game = new TestGame();
		game.Run("wait 3\n" + Round);
		Settings.instance.dontShowDailyChallengeRules = true;
		PlayDaily(game);
		Tap(game, "\"RETRY\"");
		game.Run("wait 1\n" + Round);

		// Too few diamonds: asked for more, nothing starts.
		Stats.instance.diamondsBalance = 99;
		Tap(game, "\"x100 RETRY\"");
		Assert.Contains("\"DIAMONDS\"", game.Screen());
		Assert.Equal(2, Core.currentDailyChallange.attempts);
		Tap(game, "DialogYesNo", "\"OK\"");

		Stats.instance.diamondsBalance = 130;
		Tap(game, "\"x100 RETRY\"");
		Assert.Equal(30, Stats.instance.diamondsBalance);
		game.Run("wait 1\n" + Round);
		Assert.Equal(3, Core.currentDailyChallange.attempts);
		string screen = game.Screen();
		Assert.Contains("\"No attempts left today.", screen);
		Assert.DoesNotContain("RETRY\"", screen);

		// The menu's button is greyed out; its dialog still shows the day without play buttons.
		Tap(game, "DialogDailyChallenge", " Button_Close");
		game.Run("wait 1");
		Tap(game, " Button_Daily_Off");
		Assert.Contains("\"No attempts left today.", game.Screen());
	}

	[Fact]
	public void DaysInARowBuildTheStreakAndTheSeventhGivesItsTrail()
	{
		TestGame game = new TestGame();
		game.Run("wait 3\n" + Round);
		Settings.instance.dontShowDailyChallengeRules = true;

		List<string> seeds = new List<string>();
		for (int day = 0; day < 7; day++)
		{
			UnbiasedTime.offset = TimeSpan.FromDays(day);
			game.Run("wait 2");
			PlayDaily(game);
			DateTime date = DateTime.Now.Date.AddDays(day);
			Assert.Equal(date, Core.currentDailyChallange.date);
			seeds.Add(Regex.Matches(game.log.ToString(), @"new Daily game, seed (\d+)").Last().Groups[1].Value);
			Assert.Equal(Core.currentDailyChallange.GetSeed().ToString(), seeds[day]);
			Assert.Equal(day + 1, DailyChallangeMananger.instance.dailyChallengesStreak);
			if (day < 6)
			{
				Tap(game, "DialogDailyChallenge", " Button_Close");
			}
		}
		Assert.Equal(7, seeds.Distinct().Count());

		// The seventh day's dialog offers the streak's trail; the past days show their records.
		string screen = game.Screen();
		Assert.DoesNotContain(" Button_Daily_Off", screen.Split(new[] { "DialogDailyChallenge" }, StringSplitOptions.None)[1]);
		Assert.Contains("\"A free trail for your 7 day streak!\"", screen);
		Tap(game, "DialogUnlock", "\"OPEN FOR FREE\"");
		game.Run("wait 3");
		Assert.True(TrailData.instance.GetTrailInfo("Gold").unlocked);
		Tap(game, "\"TAP TO CONTINUE\"");

		// Today's board loads with the day's span, a past day's below for all time.
		Assert.Matches("LoadScores YOUR_LEADERBOARD_ID_" + DateTime.Now.AddDays(6).DayOfWeek.ToString().ToUpper() + " .* Daily", game.log.ToString());
		Assert.DoesNotContain("Unknown leaderboard time span", game.log.ToString());

		// A past day shows its record and its weekday's board; the play buttons slide away.
		int logged = game.log.ToString().Length;
		Tap(game, "DialogDailyChallenge", " Button_Daily");
		screen = game.Screen();
		Assert.Contains("\"YOUR SCORE: " + DailyChallangeMananger.instance.GetChallengeDataForDate(DateTime.Now.AddDays(2)).record + "\"", screen);
		Assert.Matches("LoadScores YOUR_LEADERBOARD_ID_" + DateTime.Now.AddDays(2).DayOfWeek.ToString().ToUpper() + " .* AllTime", game.log.ToString().Substring(logged));
		Assert.True(int.Parse(Regex.Match(screen, @"\(-?\d+,(-?\d+)\) \d+x\d+ ""RETRY""").Groups[1].Value) < -568);

		// A day left out starts the streak again; its record stays, and both are kept after a restart.
		game.Restart();
		UnbiasedTime.offset = TimeSpan.FromDays(8);
		game.Run("wait 3");
		PlayDaily(game);
		Assert.Equal(1, DailyChallangeMananger.instance.dailyChallengesStreak);
		Assert.Equal(7, DailyChallangeMananger.instance.dailyChallengesStreakRecord);
	}

	[Fact]
	public void TheFirstEasyChallengeIsClearedAtItsFinishAndTheMenuPercentageKept()
	{
		TestGame game = new TestGame();
		game.Run("wait 3\n" + Round);
		Tap(game, " Button_Challenges");

		// Let go before the finish: not cleared.
		Tap(game, "\"EASY 0/5\"", " Button_Challenge");
		game.Run("wait 1\n" + Round);
		Assert.Contains("\"EASY 0/5\"", game.Screen());
		Assert.Contains("\"0%\"", game.Screen());

		// Held in the lane beside the obstacles up to the finish.
		Tap(game, "\"EASY 0/5\"", " Button_Challenge");
		game.Run("wait 1\ndown 260 -300\nwait 20\nup\nwait 6");
		string screen = game.Screen();
		Assert.Contains("\"CHALLENGE CLEARED!\"", screen);
		Assert.Contains("\"EASY 1/5\"", screen);
		Assert.Contains("\"6%\"", screen);

		game.Restart();
		game.Run("wait 3");
		Assert.Contains("\"6%\"", game.Screen());
		ChallengeInfo challenge = ChallengesData.instance.GetChallengeSet("EASY").challenges[0];
		Assert.Equal(new[] { 2, 1, 60 }, new[] { challenge.attemptCount, challenge.clearCount, challenge.bestScore });

		// The next one of the set can now be played.
		Tap(game, " Button_Challenges");
		Tap(game, "\"EASY 1/5\"", " Button_Challenge", " Button_Challenge");
		Assert.Contains("new Challenge game, seed 102", game.log.ToString());
	}

	[Fact]
	public void ALockedChallengeShowsItsLockAndIsUnlockedByARewardedAd()
	{
		TestGame game = new TestGame();
		game.Run("wait 3\n" + Round);
		List<ChallengeInfo> hard = ChallengesData.instance.GetChallengeSet("HARD").challenges;
		Tap(game, " Button_Challenges");

		Tap(game, "\"HARD 0/5\"", " Lock");
		Tap(game, "DialogUnlockChallenge", "\"WATCH\"");
		Assert.True(hard[1].unlocked);

		// Without a video it says so, and the challenge stays locked.
		PlayerPrefs.SetInt("HasMadeRemoveAdsPurchase", 1);
		Tap(game, "\"HARD 0/5\"", " Lock");
		Assert.DoesNotContain("DialogUnlockChallenge", game.Screen());
		Assert.Contains("\"" + TextManager.GetInstance().GetText("TWEET_FAILED_HEADER") + "\"", game.Screen());

		game.Restart();
		game.Run("wait 3");
		hard = ChallengesData.instance.GetChallengeSet("HARD").challenges;
		Assert.Equal(new[] { true, true, false }, new[] { hard[0].unlocked, hard[1].unlocked, hard[2].unlocked });
	}

	[Fact]
	public void AChallengesOwnSpacingIsReadAlikeWhereACommaMarksDecimals()
	{
		// the third easy challenge is spaced 2.5 cells after its sixth contraption
		List<float> heights = new List<float>();
		foreach (string culture in new[] { "en-US", "de-DE" })
		{
			TestGame game = new TestGame();
			game.Run("wait 3\n" + Round);
			ChallengesData.instance.GetChallengeSet("EASY").challenges[2].unlocked = true;
			Tap(game, " Button_Challenges");
			CultureInfo before = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo(culture);
			try
			{
				Tap(game, "\"EASY 0/5\"", " Button_Challenge", " Button_Challenge", " Button_Challenge");
				game.Run("wait 1\ndown 260 -300\nwait 12");
			}
			finally
			{
				CultureInfo.CurrentCulture = before;
			}
			Assert.Contains("new Challenge game, seed 103", game.log.ToString());
			heights.Add(ContraptionsManager.instance.currentY);
		}
		Assert.Equal(heights[0], heights[1]);
	}
}
