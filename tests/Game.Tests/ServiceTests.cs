/*
 * Plays scripted rounds and button presses on a fresh game and checks what the score, achievement,
 * share, ad, store, rating, back-key and link services wrote to the console log and what the
 * printed screen shows. Climb and Round build the command scripts that TestGame.Run feeds line by
 * line, and Count tallies log entries. Each test starts its own TestGame, which resets the
 * statics. Several tests set Stats or PlayerPrefs counters first, so that the next round lands on
 * the game number a feature waits for.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	// From the menu: the finger goes down in the monster's mouth and climbs in 5-point steps.
	static string Climb(int moves)
	{
		// The first wait lets the menu open before the finger touches down at (0,-300).
		string commands = "wait 3\ndown 0 -300\nwait 2\n";
		for (int i = 1; i <= moves; i++)
		{
			// Step i puts the finger at -300 + 5i, so Climb(20) ends at y = -200 after 20 × 0.2 =
			// 4 seconds.
			commands += "move 0 " + (-300 + i * 5) + "\nwait 0.2\n";
		}
		return commands;
	}

	// A normal round: climb, let go, and the game-over menu opens.
	static string Round(int moves = 20, int waitAfter = 4)
	{
		// The script ends without a newline, so callers that append more commands must start them
		// with "\n".
		return Climb(moves) + "up\nwait " + waitAfter;
	}

	static int Count(TestGame game, string text)
	{
		// Regex.Escape makes the brackets in log prefixes match literally; the count is of
		// non-overlapping occurrences in the whole log so far.
		return Regex.Matches(game.log.ToString(), Regex.Escape(text)).Count;
	}

	[Fact]
	public void ARoundReportsAndLoadsTheScoreAndTheTrayShowsTheServiceScreens()
	{
		TestGame game = new TestGame();
		game.Run(Round());

		Assert.Contains("[Social] Authenticate local_player", game.log.ToString());
		Assert.Contains("[Social] ReportScore 16 to YOUR_LEADERBOARD_ID_BEST_SCORE", game.log.ToString());
		Assert.Contains("[Social] ReportProgress YOUR_ACHIEVEMENT_ID_5_GAMES 20", game.log.ToString());
		Assert.Equal(ScoreLoadStates.Done, ScoresAndAchievementsManager.instance.scoreLoadState);
		ScoreSet scores = ScoresAndAchievementsManager.instance.GetScoreSet(Leaderboards.Best_Score);
		Score best = Assert.Single(scores.globalScores);
		// Comparing the four fields as arrays checks them all in one assertion.
		Assert.Equal(new object[] { "local_player", "Player", 16L, 1 }, new object[] { best.playerId, best.alias, best.score, best.rank });
		Assert.All(scores.friendScores, score => Assert.Equal("local_player", score.playerId));

		// The next round lays out markers for the loaded scores above its start: the player's own gets none.
		game.Run(Climb(5));
		// The finger is still down here, so this is the screen in mid-round.
		Assert.DoesNotContain("RemoteScoreMarker", game.Screen());
		game.Run("up\nwait 4");

		game.Press("Button_Menu");
		game.Press("Button_Google_Play");
		game.Press("Button_Leaderboards_Google_Play");
		game.Press("Button_Achievements_Google_Play");
		Assert.Contains("[PlayGamesPlatform] ShowLeaderboardUI YOUR_LEADERBOARD_ID_BEST_SCORE AllTime", game.log.ToString());
		Assert.Contains("[Social] ShowAchievementsUI", game.log.ToString());
	}

	[Fact]
	public void SignedOutTheAchievementsUnlockWithAMessageAndShowInTheGamesOwnDialog()
	{
		TestGame game = new TestGame();
		PlayerPrefs.SetInt("Noodle.SocialManager.ignoreGoogleAutoSignInKey", 1);
		game.Restart();
		game.Run("wait 3");
		Stats.instance.gamesPlayed = 4;
		game.Run(Round(20, 3));

		Assert.Contains("Failure Trying to ReportScore", game.log.ToString());
		Assert.Contains("[ScoresAndAchievementsManagerGooglePlay] not signed in", game.log.ToString());
		string screen = game.Screen();
		Assert.Contains("\"ACHIEVEMENT UNLOCKED\"", screen);
		Assert.Contains("\"Play 5 games\"", screen);

		game.Run("wait 3");
		game.Press("Button_Menu");
		game.Press("Button_Google_Play");
		game.Press("Button_Achievements_Google_Play");
		Assert.Contains("DialogAchievements", game.Screen());
		Assert.DoesNotContain("ShowAchievementsUI", game.log.ToString());
	}

	[Fact]
	public void TheRewardedShareSendsTheScreenshotBehindAProgressIndicatorAndGivesDiamonds()
	{
		TestGame game = new TestGame();
		game.Run(Round());
		game.Run(Round(30));
		Assert.True(Menu.instance.HasExtraButton(ButtonExtraTypes.ShareWithReward));

		int diamonds = Stats.instance.diamondsBalance;
		// This takes the first line holding SHARE and waits 1.5 seconds after release, which is
		// short enough that the progress indicator is still up for the next checks.
		game.Press("\"SHARE\"", false, 1.5f);
		Assert.Contains("[Application] CaptureScreenshot", game.log.ToString());
		Assert.Contains("SharingProgressIndicator", game.Screen());
		game.Run("wait 2");

		string[] log = game.log.ToString().Split('\n');
		// The prefix "[Application] CaptureScreenshot " is 32 characters long, so Substring(32)
		// leaves just the file path; Single fails if there is not exactly one capture.
		string screenshot = log.Single(l => l.StartsWith("[Application] CaptureScreenshot ")).Substring(32);
		string shared = log.Single(l => l.StartsWith("[EtceteraAndroid] share"));
		Assert.Contains("\"I scored 27! Can you beat me? https://", shared);
		Assert.EndsWith("image " + screenshot, shared);
		Assert.Equal(ShareResult.Succes, SocialManager.instance.shareResult);
		Assert.Equal(SocialManagerStates.Idle, SocialManager.instance.state);
		string screen = game.Screen();
		Assert.DoesNotContain("SharingProgressIndicator", screen);
		Assert.Contains("\"EARNED\"", screen);
		Assert.Equal(diamonds + 10, Stats.instance.diamondsBalance);
	}

	[Fact]
	public void TheWatchVideoButtonGivesDiamondsAndSkipsTheNextInterstitialOrTellsThereIsNoVideo()
	{
		TestGame game = new TestGame();
		game.Run("wait 3");
		Stats.instance.gamesPlayed = 4;
		game.Run(Round());
		Assert.True(Menu.instance.HasExtraButton(ButtonExtraTypes.WatchVideo));

		int diamonds = Stats.instance.diamondsBalance;
		game.Press("\"FREE\"");
		Assert.Contains("[HZIncentivizedAd] incentivized_result_complete", game.log.ToString());
		Assert.Equal(diamonds + 20, Stats.instance.diamondsBalance);
		Assert.Equal(5, Stats.instance.lastIncentivizedAdAtGame);
		Assert.Contains("\"EARNED\"", game.Screen());

		// Game 6 would show the interstitial (every adFrequency games), but not right after a video.
		game.Run(Round());
		// No interstitial has been shown at all: game 5 was too early and game 6 came right after
		// the video.
		Assert.Equal(0, Count(game, "[HZInterstitialAd] Show"));
		Assert.True(AdsManager.instance.bannersActive);

		// A button offered before the ads were bought away finds no video.
		Stats.instance.gamesPlayed = 9;
		game.Run(Round());
		// The purchase is set after the menu already offers the video button, so the press below
		// reaches a button whose video is no longer available.
		PlayerPrefs.SetInt("HasMadeRemoveAdsPurchase", 1);
		game.Press("\"FREE\"");
		Assert.Contains("\"NO VIDEO AVAILABLE\"", game.Screen());
		Assert.False(Menu.instance.HasExtraButton(ButtonExtraTypes.WatchVideo));
		// The only shown video is the one from game 5.
		Assert.Equal(1, Count(game, "[HZIncentivizedAd] Show"));
	}

	[Fact]
	public void RemoveAdsIsRefusedUnpaidAndOncePaidTakesTheOfferAndTheAdsAway()
	{
		TestGame game = new TestGame();
		game.Run("wait 3");
		Stats.instance.gamesPlayed = 5;
		Stats.instance.scoreRecord = 1000;
		game.Run(Round());
		Assert.Equal(1, Count(game, "[HZInterstitialAd] Show"));
		Assert.True(Menu.instance.HasExtraButton(ButtonExtraTypes.RemoveAds));

		game.Press("\"REMOVE ADS\"");
		Assert.Contains("[StoreManagerAndroid] OnPurchaseFailed " + Products.remove_ads + " reason: not paid", game.log.ToString());
		Assert.Equal(StoreBuyStates.Error, StoreManager.instance.storeBuyState);
		Assert.True(Menu.instance.HasExtraButton(ButtonExtraTypes.RemoveAds));
		Assert.DoesNotContain("ProgressIndicator", game.Screen());
		Assert.Equal(0, PlayerPrefs.GetInt("HasMadeRemoveAdsPurchase"));

		Noodle.NoodleStore.testPurchasesSucceed = true;
		game.Press("\"REMOVE ADS\"");
		Assert.Equal(StoreBuyStates.Done, StoreManager.instance.storeBuyState);
		Assert.False(Menu.instance.HasExtraButton(ButtonExtraTypes.RemoveAds));
		Assert.Equal(1, PlayerPrefs.GetInt("HasMadeRemoveAdsPurchase"));
		Assert.False(AdsManager.instance.bannersActive);

		int bannersShown = Count(game, "[HZBannerAd] Show");
		// Game 11 runs after the purchase; the banner and interstitial counts must stay where they
		// were.
		Stats.instance.gamesPlayed = 10;
		game.Run(Round());
		Assert.Equal(bannersShown, Count(game, "[HZBannerAd] Show"));
		Assert.Equal(1, Count(game, "[HZInterstitialAd] Show"));
	}

	[Fact]
	public void TheRatePromptComesOnTheTenthRoundAndYesOpensTheStorePageOnce()
	{
		TestGame game = new TestGame();
		game.Run("wait 3");
		// The next round raises this to 9, with no prompt, and the one after to 10, which brings
		// the prompt.
		PlayerPrefs.SetInt("RateManager.gamesPlayed", 8);
		game.Run(Round());
		Assert.DoesNotContain("DialogYesNo", game.Screen());
		game.Run(Round());
		Assert.Contains("DialogYesNo", game.Screen());

		game.Press("\"YES\"");
		Assert.Contains("[Application] OpenURL https://play.google.com/store/apps/details?id=", game.log.ToString());
		Assert.DoesNotContain("DialogYesNo", game.Screen());

		// Even at a later count, no prompt returns once Yes has been pressed.
		PlayerPrefs.SetInt("RateManager.gamesPlayed", 20);
		game.Run(Round());
		Assert.DoesNotContain("DialogYesNo", game.Screen());
	}

	[Fact]
	public void TheBackKeyClosesTheTopDialogThenTheButtonBarThenSendsTheAppBack()
	{
		TestGame game = new TestGame();
		// Back on the bare menu sends the app back at once.
		game.Run("wait 3\nback\nwait 0.5");
		Assert.Equal(1, Count(game, "moveTaskToBack"));

		game.Press("Button_Menu");
		game.Press("Button_Settings");
		Assert.Contains("DialogSettings", game.Screen());
		game.Run("back\nwait 1");
		Assert.DoesNotContain("DialogSettings", game.Screen());
		game.Run("back\nwait 1");
		Assert.Equal(1, Count(game, "moveTaskToBack"));
		// The second back closed the bar without sending the app back, and the settings button is
		// at its resting position.
		Assert.Contains("FSprite (-431,462) 64x64 Button_Settings", game.Screen());
		game.Run("back\nwait 0.5");
		Assert.Equal(2, Count(game, "moveTaskToBack"));

		// A round started with the bar open takes the bar's back action with it.
		game.Press("Button_Menu");
		// The "\n" is needed because Round ends without a newline.
		game.Run(Round() + "\nback\nwait 0.5");
		Assert.Equal(3, Count(game, "moveTaskToBack"));
		// So does a daily round: back then closes the dialog that the round reopens.
		Settings.instance.dontShowDailyChallengeRules = true;
		game.Press("Button_Menu");
		// The leading space matches only lines where the name follows a space.
		game.Press(" Button_Daily");
		game.Press("\"PLAY\"");
		// The round ends on the daily dialog, so this back must close it rather than send the app
		// back; the count stays at 3.
		game.Run(Round() + "\nback\nwait 1");
		Assert.DoesNotContain("DialogDailyChallenge", game.Screen());
		Assert.Equal(3, Count(game, "moveTaskToBack"));
	}

	[Fact]
	public void MoreGamesComesFromTheButtonBarAndTheFacebookButtonFromTheGameOverMenu()
	{
		TestGame game = new TestGame();
		game.Run("wait 3");
		game.Press("Button_Menu");
		game.Press("Button_Zalmevel");
		Assert.Contains("[NoodleNewsClient] ShowMoreGames", game.log.ToString());

		// These counters make the game-over menu after the next round offer the LIKE button.
		Stats.instance.gamesPlayed = 16;
		Stats.instance.scoreRecord = 1000;
		game.Run(Round());
		game.Press("\"LIKE\"");
		Assert.Contains("[Application] OpenURL https://www.facebook.com/", game.log.ToString());
		Assert.False(Stats.instance.facebookButtonNeeded);
	}
}
