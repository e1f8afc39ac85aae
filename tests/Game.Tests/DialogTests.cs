/*
 * Drives the game's dialogs end to end through a TestGame. Each test scripts input as text
 * commands (wait, down, move, up, back) or presses elements by name, then checks the screen dump,
 * the captured log and the singleton managers. Many tests change or save state, call Restart and
 * check that a fresh start reads the same state back. Text matches localised labels in the current
 * language, and Round and OpenFromBar give the two common openings: one whole round played from a
 * touch low on the screen, and a dialog opened from the menu bar.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class DialogTests
{
	/// <summary>
	/// One round: the 3 s start, a touch at (0,-300) held for 4 s, a lift, then 5 s for whatever
	/// follows the round to appear.
	/// </summary>
	const string Round = "wait 3\ndown 0 -300\nwait 4\nup\nwait 5";

	/// <summary>
	/// Opens a menu bar dialog. It waits out the start, opens the bar with a 1.5 press value so the
	/// bar is up, then presses the named button.
	/// </summary>
	static void OpenFromBar(TestGame game, string button)
	{
		game.Run("wait 3");
		game.Press("Button_Menu", false, 1.5f);
		game.Press(button);
	}

	/// <summary>
	/// Quotes the translated text the way the screen dump prints a label's text, so a match hits
	/// labels rather than element names. The lookup uses the language current at the call, so after
	/// a language change it gives the new wording.
	/// </summary>
	static string Text(string key)
	{
		return "\"" + TextManager.GetInstance().GetText(key) + "\"";
	}

	[Fact]
	public void SettingsTogglesAndTheSplatterColourAreAppliedAndKeptAfterARestart()
	{
		TestGame game = new TestGame();
		OpenFromBar(game, "Button_Settings");
		// Widened twice, to their content and then to the widest, the buttons keep their element's height.
		Assert.Equal(4, Regex.Matches(game.Screen(), "x64 Button\n").Count);
		// Each toggle is pressed while on, so sound, music and haptics all end up off.
		// Button_Next_Small moves the splatter colour on by one, and the checks after the restart
		// expect that colour to be Green.
		game.Press("Button_Sound_On");
		game.Press("Button_Music_On");
		game.Press("Button_Haptic_On");
		game.Press("Button_Next_Small");
		game.Press("Facebook_Small");
		// The log shows each change taking effect: sound effects at volume 0, music disabled and
		// the Facebook page opened.
		Assert.Contains("[AudioController] SetCategoryVolume Sound FXs 0", game.log.ToString());
		Assert.Contains("[AudioController] EnableMusic False", game.log.ToString());
		Assert.Contains("[Application] OpenURL https://www.facebook.com/", game.log.ToString());
		game.Run("back\nwait 1");
		Assert.DoesNotContain("DialogSettings", game.Screen());

		// After the restart the log must show the audio settings applied again. The dialog must
		// open with every toggle on its Off button and the colour on Green, which shows they were
		// saved.
		game.Restart();
		OpenFromBar(game, "Button_Settings");
		Assert.Contains("[AudioController] Music off, not playing Menu", game.log.ToString());
		Assert.Contains("[AudioController] SetCategoryVolume Sound FXs 0", game.log.ToString());
		string screen = game.Screen();
		Assert.Contains("Button_Sound_Off", screen);
		Assert.Contains("Button_Music_Off", screen);
		Assert.Contains("Button_Haptic_Off", screen);
		Assert.Contains(Text("GREEN"), screen);
		Assert.Equal(SplatterColors.Green, Settings.instance.splatterColor);
	}

	[Fact]
	public void AButtonThatIsItselfScaledStillEasesItsSpriteToThePressedSize()
	{
		TestGame game = new TestGame();
		game.Run("wait 3");
		// A button added by hand with its own scale of 0.5. Its sprite must still start at scale 1
		// and ease to 0.9 while a touch at (0,0) holds it down.
		FButtonScale button = new FButtonScale("Button_Share");
		button.scale = 0.5f;
		MmmFingers2Main.stageTransition.AddChild(button);
		game.Run("wait 0.1");
		Assert.Equal(1f, button.sprite.scale, 3);
		game.Run("down 0 0\nwait 0.5");
		Assert.Equal(0.9f, button.sprite.scale, 3);
	}

	[Fact]
	public void RemoveAdsAndRestoreAnswerUnpaidAndTheOfferStays()
	{
		TestGame game = new TestGame();
		OpenFromBar(game, "Button_Settings");
		// The purchase is answered with OnPurchaseFailed, and the restore ends in the Error state.
		// The dialog must still offer Remove Ads, show no progress indicator and leave the
		// purchase flag unset.
		game.Press(Text("REMOVE_ADS"));
		Assert.Contains("[StoreManagerAndroid] OnPurchaseFailed " + Products.remove_ads, game.log.ToString());
		game.Press("Button_Restore");
		Assert.Contains("[StoreManager] RestorePurchases", game.log.ToString());
		Assert.Equal(StoreRestoreStates.Error, StoreManager.instance.storeRestoreState);

		string screen = game.Screen();
		Assert.Contains(Text("REMOVE_ADS"), screen);
		Assert.DoesNotContain("ProgressIndicator", screen);
		// Passes whether the key is missing, which GetInt reads as 0, or holds any value other
		// than 1.
		Assert.NotEqual(1, PlayerPrefs.GetInt("HasMadeRemoveAdsPurchase"));
	}

	[Fact]
	public void CreditsShowAndChoosingALanguageReopensSettingsInItAndKeepsItAfterARestart()
	{
		TestGame game = new TestGame();
		OpenFromBar(game, "Button_Settings");
		// CREDITS_NAME_1 is looked up in the language in use here, before the language is changed
		// below.
		game.Press(Text("CREDITS"));
		Assert.Contains(Text("CREDITS_NAME_1"), game.Screen());
		game.Run("back\nwait 1");
		Assert.DoesNotContain("DialogCredits", game.Screen());
		Assert.Contains("DialogSettings", game.Screen());

		// Choosing Deutsch and closing the language dialog must set German and show the still-open
		// settings and the menu in it. The NotEqual check makes sure SETTINGS has a German string
		// that differs from its own key, so the Contains checks below really match translated
		// text.
		game.Press(Text("LANGUAGE"));
		game.Press("\"Deutsch\"");
		game.Press("Button_Close", true);
		string screen = game.Screen();
		Assert.Equal("German", Settings.instance.language);
		Assert.NotEqual("\"SETTINGS\"", Text("SETTINGS"));
		Assert.Contains(Text("SETTINGS"), screen);
		Assert.Contains(Text("TOUCH_AND_HOLD_TO_PLAY"), screen);
		Assert.DoesNotContain("DialogLanguage", screen);

		// A fresh game must load German from the saved settings and show the menu in it before any
		// dialog is opened.
		game.Restart();
		game.Run("wait 3");
		Assert.Equal("German", TextManager.GetInstance().language);
		Assert.Contains(Text("TOUCH_AND_HOLD_TO_PLAY"), game.Screen());
	}

	[Fact]
	public void HoldingSettingsTenSecondsOpensTheSecretSettingsWhoseButtonsAct()
	{
		TestGame game = new TestGame();
		game.Run("wait 3");
		// Marks the game as rated so the reset below has a key to remove.
		PlayerPrefs.SetInt("RateManager.rated", 1);
		game.Press("Button_Menu", false, 1.5f);
		// Reads the settings button's position from the dump, which prints elements as (x,y) WxH
		// Name. A touch is then held there for 10.2 s, just over the ten seconds the hold needs.
		Match settings = Regex.Match(game.Screen(), @"\((-?\d+),(-?\d+)\) 64x64 Button_Settings");
		game.Run("down " + settings.Groups[1].Value + " " + settings.Groups[2].Value + "\nwait 10.2\nup\nwait 1");
		Assert.Contains("DialogSecretSettings", game.Screen());

		// Each secret button is pressed once. Afterwards every trail and challenge must be
		// unlocked, the demo hand and screenshot mode must be on, the mediation test suite must
		// have been called, and a button must read Enabled.
		game.Press("\"Trails\"");
		game.Press("\"Challenges\"");
		game.Press("\"Demo hand\"");
		game.Press("\"Screenshots\"");
		game.Press("\"HeyZap\"");
		Assert.Equal(TrailData.instance.GetTrailCount(), TrailData.instance.CountUnlockedTrails());
		Assert.All(ChallengesData.instance.challengeSets.SelectMany(set => set.challenges), challenge => Assert.True(challenge.unlocked));
		Assert.True(Core.showDemoHand);
		Assert.True(Core.screenshotMode);
		Assert.Contains("[HeyzapAds] ShowMediationTestSuite", game.log.ToString());
		Assert.Contains("\"Enabled\"", game.Screen());

		// The reset asks first: the back key answers nothing, yes resets.
		game.Press(Text("RESET"));
		// Back is pressed while the question is up, and every trail must still be unlocked.
		game.Run("back\nwait 1");
		Assert.Equal(TrailData.instance.GetTrailCount(), TrailData.instance.CountUnlockedTrails());
		game.Press(Text("RESET"));
		game.Press(Text("YES"));
		// Yes resets the trails to one unlocked and removes the rated key set at the start.
		Assert.Equal(1, TrailData.instance.CountUnlockedTrails());
		Assert.False(PlayerPrefs.HasKey("RateManager.rated"));

		game.Press("Button_Close", true);
		Assert.DoesNotContain("DialogSecretSettings", game.Screen());
		// Closing the secret settings returns to the menu, still open as it was when the settings
		// button was held.
		Assert.Equal(MenuStates.Open, Menu.instance.menuState);
	}

	[Fact]
	public void StatsShowTheFiguresGraphAndMedalsAndOpenAchievementsAndShare()
	{
		TestGame game = new TestGame();
		game.Run("wait 3");
		// Stats are saved before a restart so the dialog shows what was loaded: three games, a
		// best of 600 and recent scores of 300, 600 and 100.
		Stats.instance.scoreRecord = 600;
		Stats.instance.gamesPlayed = 3;
		Stats.instance.recentScores = new[] { 300, 600, 100, 0, 0, 0, 0, 0, 0, 0, 0, 0 };
		Stats.instance.recentScoreIdx = 3;
		Stats.instance.medalsCollected = new[] { 3, 120, 0, 0 };
		Stats.instance.Save();
		game.Restart();

		OpenFromBar(game, "Button_Stats");
		string screen = game.Screen();
		Assert.Contains(Text("STATS_BEST_SCORE"), screen);
		Assert.Contains("\"600\"", screen);
		Assert.Contains("\"750\"", screen);
		Assert.Contains("\"3%\"", screen);
		Assert.Contains("Medal_Banner_Cleared", screen);
		// Cuts the dump from the scores graph to the completion heading, so the checks apply only
		// to the graph: two medal sprites and a blank 56 high.
		string graph = screen.Substring(screen.IndexOf("ScoresGraph"), screen.IndexOf(Text("STATS_GAME_COMPLETION")) - screen.IndexOf("ScoresGraph"));
		Assert.Equal(2, Regex.Matches(graph, @"Medal \(").Count);
		Assert.Contains("x56 Blank", graph);

		game.Press("Button_Info");
		// The achievements dialog must list 25 achievement views.
		Assert.Equal(25, Regex.Matches(game.Screen(), "AchievementView").Count);
		game.Run("back\nwait 1");
		Assert.DoesNotContain("DialogAchievements", game.Screen());
		// Closed with back, as with its close button, the dialog gives the diamond bar back.
		Assert.Contains("FSliceSprite (0,533) 120x50 Bar", game.Screen());
		// A tap on the close button while back closes the dialog takes no other back action.
		game.Press("Button_Info");
		// Takes the last Button_Close in the dump, the one on the dialog opened last, and taps it
		// right after the back key with no wait in between.
		Match close = Regex.Match(game.Screen().Split('\n').Last(l => l.Contains("Button_Close")), @"\((-?\d+),(-?\d+)\)");
		game.Run("back\ndown " + close.Groups[1] + " " + close.Groups[2] + "\nup\nwait 1");
		Assert.DoesNotContain("DialogAchievements", game.Screen());

		// Share is pressed with a press value of 3 and must reach the Android share call. A back
		// then closes the stats dialog.
		game.Press(Text("SHARE"), false, 3f);
		Assert.Contains("[EtceteraAndroid] share", game.log.ToString());
		game.Run("back\nwait 1");
		Assert.DoesNotContain("DialogStats", game.Screen());
	}

	[Fact]
	public void TrailsBuyALockedTrailThatIsTheNextRoundsTrailAndChooseRandom()
	{
		TestGame game = new TestGame();
		game.Run("wait 3");
		// 150 diamonds are saved before a restart. Two presses of next reach a locked trail, and
		// unlocking it leaves 50, so it cost 100, and brings the count to 2 of 13.
		Stats.instance.diamondsBalance = 150;
		Stats.instance.Save();
		game.Restart();

		OpenFromBar(game, "Button_Trails");
		game.Press("Button_Next_Small");
		game.Press("Button_Next_Small");
		game.Press("UNLOCK\"");
		Assert.Contains("\"2/13\"", game.Screen());
		Assert.Equal(50, Stats.instance.diamondsBalance);
		// The next one costs more than is left: its button does nothing.
		game.Press("Button_Next_Small");
		game.Press("UNLOCK\"");
		Assert.False(TrailData.instance.GetTrailInfo("Green").unlocked);
		// Going back to the trail just bought and closing the dialog makes it the active trail,
		// Red.
		game.Press("Button_Prev_Small");
		game.Press("Button_Close");
		Assert.Equal("Red", Settings.instance.activeTrail);

		game.Restart();
		// A round after the restart leaves the balance at 50 and counts one use of Red, so the
		// bought trail is the one played.
		game.Run(Round);
		Assert.Equal(50, Stats.instance.diamondsBalance);
		Assert.Equal(1, TrailData.instance.GetTrailInfo("Red").used);

		OpenFromBar(game, "Button_Trails");
		// Going back one from the active trail and closing must select random trails, which a
		// restart then reads back as randomizeTrail.
		game.Press("Button_Prev_Small");
		game.Press("Button_Close");
		game.Restart();
		game.Run("wait 0.5");
		Assert.True(Settings.instance.randomizeTrail);
	}

	[Fact]
	public void TheFreeGiftIsDoubledByAnAdAndTheUnlockButtonBuysThePrizeTrail()
	{
		TestGame game = new TestGame();
		// After one round the free gift is offered. Opening it gives 50, doubling it with an ad
		// gives 50 more, and the screen shows x100.
		game.Run(Round);
		game.Press(Text("FREE_GIFT"), false, 3f);
		Assert.Equal(50, Stats.instance.diamondsBalance);
		game.Press(Text("DOUBLE_IT"), false, 3f);
		Assert.Equal(100, Stats.instance.diamondsBalance);
		Assert.Contains("\"x100\"", game.Screen());
		// A tap at (0,300) closes the unlock dialog.
		game.Run("down 0 300\nwait 0.1\nup\nwait 1");
		Assert.DoesNotContain("DialogUnlock", game.Screen());

		game.Restart();
		game.Run("wait 0.5");
		Assert.Equal(100, Stats.instance.diamondsBalance);
		// A claimed gift loads after a restart as waiting for its timer.
		Assert.Equal(FreeGiftStates.Waiting, FreeGiftManager.instance.state);
		game.Run(Round);
		// With 100 diamonds the next round offers a new trail. The diamond button spends all 100,
		// adds a second unlocked trail and makes it active, and the menu then drops the unlock
		// button.
		game.Press(Text("NEW_TRAIL"));
		game.Press("Diamond_Small", false, 3f);
		string screen = game.Screen();
		Assert.Contains(Text("UNLOCK_TRAIL_UNLOCKED"), screen);
		// The confetti node must be followed directly in the dump by sprites 12 wide.
		Assert.Matches(@"Confetti \(0,0\)\n\s+FSprite \(-?\d+,-?\d+\) 12x", screen);
		Assert.Equal(0, Stats.instance.diamondsBalance);
		Assert.Equal(2, TrailData.instance.CountUnlockedTrails());
		Assert.True(TrailData.instance.GetTrailInfo(Settings.instance.activeTrail).unlocked);
		game.Run("down 0 300\nwait 0.1\nup\nwait 1");
		Assert.False(Menu.instance.HasExtraButton(ButtonExtraTypes.Unlock));
	}

	[Fact]
	public void TheRulesDialogOpensWithTheDailyChallengeUntilSwitchedOff()
	{
		TestGame game = new TestGame();
		game.Run("wait 3");
		// One saved game played. The first daily press then shows the rules, which include a don't
		// show again box.
		Stats.instance.gamesPlayed = 1;
		Stats.instance.Save();
		game.Restart();
		game.Run("wait 3");
		game.Press("Button_Daily");
		Assert.Contains(Text("DAILY_CHALLENGE_DONT_SHOW_AGAIN"), game.Screen());
		// Ticking the box and closing must be saved: after a restart the daily button opens the
		// challenge without showing the rules.
		game.Press("Checkbox_Off");
		game.Press("Button_Close", true);
		Assert.DoesNotContain("DialogDailyRules", game.Screen());

		game.Restart();
		game.Run("wait 3");
		game.Press("Button_Daily");
		Assert.Contains("DialogDailyChallenge", game.Screen());
		Assert.DoesNotContain("DialogDailyRules", game.Screen());
	}

	[Fact]
	public void TheGiftComesFirstAtOnceThenOnItsGrowingTimerAndIsKept()
	{
		TestGame game = new TestGame();
		game.Run("wait 3");
		// A new game offers a gift at once, worth 50, or 100 once the remove ads purchase flag is
		// set.
		FreeGiftManager gifts = FreeGiftManager.instance;
		Assert.Equal(FreeGiftStates.ShowGift, gifts.state);
		Assert.Equal(50, gifts.GetGiftAmount());
		PlayerPrefs.SetInt("HasMadeRemoveAdsPurchase", 1);
		Assert.Equal(100, gifts.GetGiftAmount());

		// Opening the gift drops the next amount to 30. The wait time is to be shown until
		// TimeDisplayed is called.
		gifts.GiftOpened();
		Assert.Equal(30, gifts.GetGiftAmount());
		Assert.True(gifts.ShouldTimeBeDisplayed());
		gifts.TimeDisplayed();
		Assert.False(gifts.ShouldTimeBeDisplayed());
		game.Run("wait 1");
		Assert.Equal(FreeGiftStates.Waiting, gifts.state);
		// Moving the unbiased clock 121 s ahead is enough to pass the first wait, so the gift
		// shows again.
		UnbiasedTime.offset = TimeSpan.FromSeconds(121);
		game.Run("wait 0.1");
		Assert.Equal(FreeGiftStates.ShowGift, gifts.state);

		// Each further opening sets a longer wait, read back in whole minutes: 5, 30, 60, 120,
		// 180, then 360 twice, so the wait stays at six hours. Its text form is then just under or
		// exactly 6:00:00.
		foreach (int minutes in new[] { 5, 30, 60, 120, 180, 360, 360 })
		{
			gifts.GiftOpened();
			Assert.Equal(minutes, Math.Round(gifts.GetSecondsUntilNextGift() / 60));
		}
		Assert.Matches(@"^(5:59:5\d|6:00:00)$", gifts.GetTimeUntilNextGift());

		game.Restart();
		game.Run("wait 0.5");
		// One opening before the loop and seven in it make 8 claims. These must be saved, with the
		// gift waiting.
		Assert.Equal(8, FreeGiftManager.instance.nrOfGiftsClaimed);
		Assert.Equal(FreeGiftStates.Waiting, FreeGiftManager.instance.state);
	}

	[Fact]
	public void AResetSavesTheDefaultSettingsAndBrokenSavedSettingsGiveThem()
	{
		TestGame game = new TestGame();
		game.Run("wait 3");
		// Values that differ from the defaults are saved, then Reset runs before the restart. The
		// loaded settings must be the defaults, an empty language and haptics on, so Reset saved
		// them.
		Settings.instance.language = "French";
		Settings.instance.hapticOn = false;
		Settings.instance.Save();
		Settings.instance.Reset();
		game.Restart();
		game.Run("wait 1");
		Assert.Equal(string.Empty, Settings.instance.language);
		Assert.True(Settings.instance.hapticOn);

		// Settings that cannot be parsed must load as the defaults, with sound effects on.
		PlayerPrefs.SetString("Settings", "{broken");
		game.Restart();
		game.Run("wait 1");
		Assert.True(Settings.instance.soundFxOn);
	}
}
