/*
 * Runs the main game screen as a state machine: a touch or a challenge choice in Idle starts a
 * round, which passes through Starting, an optional Tutorial, Playing, a one-second red Ending
 * pulse and a GameOver screen, then returns to Idle. Sharing is a side trip from Idle. Each frame,
 * HandleUpdate polls the monster, menu, game and social-manager states and raises the events that
 * move the machine on. The touch handlers write Core.touched and Core.touchPosScreen, which the
 * Idle, Tutorial and Playing cases read. Menu, ad and share callbacks open one dialog at a time in
 * _dialog, and HandleDialogClosed is where every dialog ends.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class PageGame: Page, FSingleTouchableInterface, FCapturedTouchableInterface
{
	/// <summary>
	/// Plain int constants used as indices into the state machine. nrOfStates sizes its table, so
	/// it must stay above the highest state value (8). The value 3 is not assigned to any state.
	/// </summary>
	class GamePageStates
	{
		public const int Idle = 0;
		public const int Starting = 1;
		public const int Playing = 2;
		public const int GameOver = 4;
		public const int Ending = 5;
		public const int GoHome = 6;
		public const int Sharing = 7;
		public const int Tutorial = 8;
		
		public const int nrOfStates = 9;
	}
	
	/// <summary>
	/// Event indices for the state machine. nrOfEvents must stay above the highest event value (7).
	/// </summary>
	class GamePageEvents
	{
		public const int Touch = 0;
		public const int Done = 1;
		public const int Game_Over = 2;
		public const int Share = 3;
		public const int Replay = 4;
		public const int Home = 5;
		public const int Start_Daily = 6;
		public const int Start_Challenge = 7;

		public const int nrOfEvents = 8;
	}
	
	public const string screenshotName = "swing.png";
	
	private StateMachine _stateMachine;
	/// <summary>
	/// Seconds accumulated from Core.time within the current state, reset to 0 on each transition.
	/// Idle needs more than 2 before a touch can start a round, Ending finishes at 1, and GameOver
	/// outside Normal mode waits for 1.5.
	/// </summary>
	private float _progress;
	
	FContainer _gameContainer;
	Game _game;

	/// <summary>
	/// Holds Monster.instance while the menus are shown. StartPlaying and EndTutorial take the
	/// monster out, and ShowGameOver puts it back.
	/// </summary>
	FContainer _monsterContainer;

	/// <summary>
	/// _borderContainer stays on stageGui for good. _borderSubContainer holds the eight border
	/// pieces and is attached only by EndGame on a normal ending; each game start detaches it
	/// again.
	/// </summary>
	FContainer _borderContainer;
	FContainer _borderSubContainer;
	FSubSprite _borderTop;
	FSubSprite _borderBottom;
	FSubSprite _borderLeft;
	FSubSprite _borderRight;
	FSubSprite _borderTopLeft;
	FSubSprite _borderTopRight;
	FSubSprite _borderBottomLeft;
	FSubSprite _borderBottomRight;
	/// <summary>
	/// Phase of the pulsing border alpha during Ending. It is never reset, but the cosine repeats
	/// every 1.0, so only its fractional part matters.
	/// </summary>
	float _borderProgress;

	/// <summary>
	/// The one open dialog, or null. Most openers do nothing unless this is null, and HandleUpdate
	/// stops updating the game while it is set.
	/// </summary>
	Dialog _dialog;

	/// <summary>
	/// Set just before an incentivized ad is shown. The ad-success handler's fallback branch passes
	/// it to Menu.GiveVideoGift.
	/// </summary>
	int _videoReward;

	FSpacer _dateContainer;
	NMLabel _labelDate;

	/// <summary>
	/// Time.timeSinceLevelLoad of the last touch end. Playing allows 0.25 s after this before a
	/// lifted finger counts as game over.
	/// </summary>
	double _lastReleaseTime;
	
	TutorialHand _tutorialHand;

	ProgressIndicator _progressIndicator;
	
	public PageGame(): base(PageTypes.GamePage)
	{
		// Each handler is registered for one (event, state) pair, and each handler sets the next
		// state itself. Done therefore does different work in Starting, Ending, GameOver and
		// Sharing, and Share and the start events act only in Idle.
		_stateMachine = new StateMachine(GamePageStates.nrOfStates, GamePageEvents.nrOfEvents);
		
		_stateMachine.AddEventHandler(GamePageEvents.Touch, GamePageStates.Idle, StartNormalGame);
		_stateMachine.AddEventHandler(GamePageEvents.Start_Daily, GamePageStates.Idle, StartDailyGame);
		_stateMachine.AddEventHandler(GamePageEvents.Start_Challenge, GamePageStates.Idle, StartChallengeGame);
		
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Starting, StartPlaying);	
		_stateMachine.AddEventHandler(GamePageEvents.Game_Over, GamePageStates.Playing, EndGame);
		
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.GameOver, ReturnToIdle);
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Ending, ShowGameOver);			
		
		_stateMachine.AddEventHandler(GamePageEvents.Share, GamePageStates.Idle, StartSharing);
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Sharing, EndSharing);
		
		_stateMachine.AddEventHandler(GamePageEvents.Touch, GamePageStates.Tutorial, EndTutorial);
		
		Background.instance.Init();
		
		_gameContainer = new FContainer();
		MmmFingers2Main.stageGame.AddChild(_gameContainer);

		_game = new Game();

		// Only the outer border container goes on stage here. CreateBorder fills the
		// sub-container, which stays detached, so no border is visible until EndGame adds it.
		MmmFingers2Main.stageGui.AddChild(_borderContainer = new FContainer());
		_borderSubContainer = new FContainer();
		CreateBorder();

		_dateContainer = new FSpacer(FSpacerType.Horizontal, false);
		_dateContainer.scale = 0.8f;
		FSprite dateIcon = new FSprite("Date");
		dateIcon.color = Defines.textColor;
		_dateContainer.AddChild(dateIcon);
		_dateContainer.UpdatePositions();
		_labelDate = new NMLabel(Defines.font, "15", 250, -1, -1);
		_labelDate.color = Defines.textColor;
		_labelDate.y = -5;
		_dateContainer.AddChild(_labelDate);
		// Places the date spacer in the top-left corner: its centre sits half its width plus
		// GUI_SPACING in from the left edge. For a 640-wide screen, a spacer 100 wide and spacing
		// 10, x = -320 + 50 + 10 = -260. It uses the width and height the spacer has at this
		// point.
		_dateContainer.x = -Futile.screen.halfWidth + _dateContainer.width * 0.5f + Defines.GUI_SPACING;
		_dateContainer.y = Futile.screen.halfHeight - _dateContainer.height * 0.5f - Defines.GUI_SPACING;
		MmmFingers2Main.stageGui.AddChild(_dateContainer);
		_dateContainer.isVisible = false;
		
		_monsterContainer = new FContainer();
		MmmFingers2Main.stageGui.AddChild(_monsterContainer);
		// Sets the monster mouth a quarter of the screen height below centre, for example -240 on
		// a 960-high screen. The tutorial hand is created at the same y.
		Core.monsterMouthY = -Futile.screen.halfHeight * 0.5f; 
		_monsterContainer.AddChild(Monster.instance);
		Monster.instance.Close(true);

		MmmFingers2Main.stageGui.AddChild(ScoreBoard.instance);

		// Zeroed here so that the first normal game's EndGame copies 0 into scorePrevious.
		Stats.instance.scoreLast = 0;

		CreateMenu();
		
		_tutorialHand = new TutorialHand(10, -Futile.screen.halfHeight * 0.5f);
		
		// Ad success is routed by the id of the open dialog. DialogUnlock gets a diamond credit,
		// DialogDailyChallenge and DialogChallenges are told of the success, and with no matching
		// dialog it is treated as the game-over WatchVideo button.
		AdsManager.instance.IncentivizedAdSucces += delegate() 
		{
			if(_dialog != null && _dialog.dialogId.Equals("DialogUnlock"))
			{
				// Credits lastFreeGiftAmount to the balance and saves it before the dialog is told
				// through DoublePrice.
				Stats.instance.diamondsBalance += Stats.instance.lastFreeGiftAmount;
				Stats.instance.Save();

				SoundPlayer.instance.PlaySound("Doubler");

				DialogUnlock du = _dialog as DialogUnlock;
				du.DoublePrice();
			}
			else if(_dialog != null && _dialog.dialogId.Equals("DialogDailyChallenge"))
			{
				DialogDailyChallenge dc = _dialog as DialogDailyChallenge;
				// With startGame set, HandleDialogClosed raises Start_Daily once this dialog
				// closes.
				dc.startGame = true;
				dc.AdSucces();
			}
			else if(_dialog != null && _dialog.dialogId.Equals("DialogChallenges"))
			{
				DialogChallenges dc = _dialog as DialogChallenges;
				dc.AdSucces();
			}
			else
			{
				// Swaps the WatchVideo button for a VideoReward button labelled with
				// DIAMONDS_PER_VIDEO, then grants _videoReward.
				Menu.instance.ReplaceExtraButton(ButtonExtraTypes.WatchVideo, ButtonExtraTypes.VideoReward, Defines.DIAMONDS_PER_VIDEO);
				Menu.instance.GiveVideoGift(_videoReward);

				SoundPlayer.instance.PlaySound("Doubler");
			}
		};
		
		// On failure the message shows and the WatchVideo button is removed whatever is open. Only
		// the daily challenge dialog is also told.
		AdsManager.instance.IncentivizedAdFailed += delegate() 
		{
			MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("TWEET_FAILED_HEADER"), string.Empty, "Cancel", 1f, 3f);
			Menu.instance.RemoveExtraButton(ButtonExtraTypes.WatchVideo);

			if(_dialog != null && _dialog.dialogId.Equals("DialogDailyChallenge"))
			{
				DialogDailyChallenge dc = _dialog as DialogDailyChallenge;
				dc.AdFailed();

			}
		};
		
		// Sharing needs a login first. When logged out this only starts LogIn, and the share is
		// not raised again here, so the player presses share once more.
		ScoreBoard.instance.SharePressed += delegate()
		{
			if(SocialManager.instance.IsLoggedIn())
				_stateMachine.HandleEvent(GamePageEvents.Share);
			else
				SocialManager.instance.LogIn();
		};
	}
	
	/// <summary>
	/// Subscribes to the Menu singleton's buttons. Most dialog openers follow the same order: check
	/// that _dialog is null, call PrepDialogOpen, create, Show, add to the stage and subscribe
	/// HandleDialogClosed so the close path can clear _dialog.
	/// </summary>
	private void CreateMenu()
	{
		MmmFingers2Main.stageGui.AddChild(Menu.instance);
		
		Menu.instance.ButtonExtraPressed += delegate(ButtonExtra buttonExtra)
		{
			switch(buttonExtra.buttonExtraType)
			{
                case ButtonExtraTypes.Unlock: 
				if(_dialog == null)
				{
					PrepDialogOpen();
						
					_dialog = new DialogUnlock(DialogUnlockModes.Trail);
					_dialog.Show(DialogAnimations.SlideDown);
					MmmFingers2Main.stageGui.AddChild(_dialog);
					_dialog.DialogClosed += HandleDialogClosed;
				} 
				break;
				case ButtonExtraTypes.Facebook: 
					MmmFingers2Main.instance.OpenFacebookPageJalneRen(); 
				break;
				case ButtonExtraTypes.Rate: 
					RateManager.instance.OpenRateURL(); 
				break;
				// Opens no dialog, so _dialog stays null and a later ad success lands in the
				// fallback branch of the constructor's handler, which uses the reward set here.
				case ButtonExtraTypes.WatchVideo: 
				if(_dialog == null)
				{
					if(!AdsManager.instance.IncentivizedAdAvailable())
					{
						MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("TWEET_FAILED_HEADER"), string.Empty, "Cancel", 1f, 3f);
						Menu.instance.RemoveExtraButton(ButtonExtraTypes.WatchVideo);
					}
					else
					{
						_videoReward = Defines.DIAMONDS_PER_VIDEO;
						AdsManager.instance.ShowIncentivizedAd();
					}
				}
				break;
				case ButtonExtraTypes.FreeGift: 
				if(_dialog == null)
				{
					// The press is ignored unless the gift manager is still in ShowGift when it
					// arrives.
					if(FreeGiftManager.instance.state == FreeGiftStates.ShowGift)
					{
						PrepDialogOpen();
						_dialog = new DialogUnlock(DialogUnlockModes.Gift);
						_dialog.Show(DialogAnimations.SlideDown);
						MmmFingers2Main.stageGui.AddChild(_dialog);
						_dialog.DialogClosed += HandleDialogClosed;
					}
				} 
				break;
				// StartSharing checks for this button and chooses the rewarded share type while it
				// is present.
				case ButtonExtraTypes.ShareWithReward: 
				if(SocialManager.instance.IsLoggedIn())
					_stateMachine.HandleEvent(GamePageEvents.Share);
				else
					SocialManager.instance.LogIn();
				break;
                // A new progress indicator is made and faded in on every press. BuyStateChanged
                // hides it on Cancel, Done or Error, but only while that handler is subscribed by
                // AddExtraButtonsToGameOverMenu.
                case ButtonExtraTypes.RemoveAds: 
				CreateProgressIndicator();
				ShowProgressIndicator();
				StoreManager.instance.BuyProduct("com.zalmevel.mmmfingers2.removeads");
				break;
			}
		};
		
		Menu.instance.SettingsPressed += delegate(float time) 
		{
			if(_dialog == null)
			{
				PrepDialogOpen();

				// A reported time of 10 or more opens the secret settings dialog instead of the
				// normal one.
				if(time >= 10f)
				{
					_dialog = new DialogSecretSettings();
				}
				else
				{
					_dialog = new DialogSettings();
				}
				
				_dialog.Show(DialogAnimations.SlideDown);
				MmmFingers2Main.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;
			}
		};
		
		Menu.instance.StatsPressed += delegate() 
		{
			if(_dialog == null)
			{
				PrepDialogOpen();

				_dialog = new DialogStats();
				_dialog.Show(DialogAnimations.SlideDown);
				MmmFingers2Main.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;
			}
		};
		
		Menu.instance.TrailsPressed += delegate() 
		{
			if(_dialog == null)
			{
				PrepDialogOpen();

				// The clipped GUI camera is on only while the trails dialog is open on
				// stageClippedGui. HandleDialogClosed turns it off again for DialogTrails.
				MmmFingers2Main.instance.clippedGuiCamera.enabled = true;

				_dialog = new DialogTrails();
				_dialog.Show(DialogAnimations.SlideDown);
				MmmFingers2Main.stageClippedGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;
			}
		};
		
		Menu.instance.ZalmevelPressed += delegate() 
		{
			NoodleNewsClient.ShowMoreGames();
		};

		Menu.instance.DailyPressed += delegate() 
		{
			if(_dialog == null)
			{
				DiamondBar.instance.ShowDiamond(10000, 0.5f);

				// Replaces a stale challenge before it is read, and fetches today's challenge if
				// there is none yet.
				CheckIfCurrentDailyChallengeIsStillValid(false);
				if(Core.currentDailyChallange == null)
				{
					Core.currentDailyChallange = DailyChallangeMananger.instance.GetTodaysChallengeData();
				}

				_dialog = new DialogDailyChallenge(Core.currentDailyChallange, true);
				_dialog.Show(DialogAnimations.SlideDown);
				MmmFingers2Main.stageGui.AddChild(_dialog);
				// Called after the dialog exists, so PrepDialogOpen can measure its height and
				// keep the banner when the dialog fits.
				PrepDialogOpen(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;
			}
		};

		Menu.instance.ChallengesPressed += delegate() 
		{
			if(_dialog == null)
			{
				DiamondBar.instance.ShowDiamond(10000, 0.5f);

				_dialog = new DialogChallenges();
				_dialog.Show(DialogAnimations.SlideDown);
				MmmFingers2Main.stageGui.AddChild(_dialog);
				PrepDialogOpen(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;
			}
		};
	}
	
	/// <summary>
	/// Applies one colour and alpha to all eight border pieces. CreateBorder makes all of them
	/// together, so a null top piece means none exist yet, and the method then does nothing.
	/// </summary>
	void SetBorderColor(Color color, float alpha)
	{
		if(_borderTop == null)
			return;

		_borderTop.color = color;
		_borderTop.alpha = alpha;
		
		_borderBottom.color = color;
		_borderBottom.alpha = alpha;
		
		_borderLeft.color = color;
		_borderLeft.alpha = alpha;
		
		_borderRight.color = color;
		_borderRight.alpha = alpha;
		
		_borderTopLeft.color = color;
		_borderTopLeft.alpha = alpha;
		
		_borderTopRight.color = color;
		_borderTopRight.alpha = alpha;
		
		_borderBottomLeft.color = color;
		_borderBottomLeft.alpha = alpha;
		
		_borderBottomRight.color = color;
		_borderBottomRight.alpha = alpha;
	}
	
	/// <summary>
	/// Builds a nine-slice frame from the Border texture. Each corner is a square borderSize (15%
	/// of screen width) on a side, and the four edges stretch between the corners. On a 640x960
	/// screen, borderSize is 96, the top and bottom strips are 448x96 and the side strips are
	/// 96x768.
	/// </summary>
	private void CreateBorder()
	{
		float borderSize = Futile.screen.width * 0.15f;

		float sourcePart = 0.1f;
		
		FAtlasElement element;
		element = Futile.atlasManager.GetElementWithName("Border");
		float textureWidth = element.sourceRect.width;
		float textureHeight = element.sourceRect.height;
		
		// These reduce to sourcePart, 0.1, whatever the texture size. The sub-sprite rects use
		// normalised 0–1 texture coordinates, so each slice takes 10% of the texture at an edge.
		float padWidth = textureWidth * sourcePart / textureWidth;
		float padHeight = textureHeight * sourcePart / textureHeight;


		
		// The top strip samples u from 0.1 to 0.9 and v from 0.9 to 1, anchored at its top edge on
		// the screen's top.
		_borderTop = new FSubSprite("Border", new Rect(padWidth, 1 - padHeight, 1 - padWidth * 2, padHeight));
		_borderTop.width = Futile.screen.width - borderSize * 2;
		_borderTop.height = borderSize;
		_borderTop.anchorY = 1;
		_borderTop.y = Futile.screen.halfHeight;
		_borderSubContainer.AddChild(_borderTop);
		
		_borderBottom = new FSubSprite("Border", new Rect(padWidth, 0, 1 - padWidth * 2, padHeight));
		_borderBottom.width = Futile.screen.width - borderSize * 2;
		_borderBottom.height = borderSize;
		_borderBottom.anchorY = 0;
		_borderBottom.y = -Futile.screen.halfHeight;
		_borderSubContainer.AddChild(_borderBottom);
		
		_borderLeft = new FSubSprite("Border", new Rect(0, padHeight, padWidth, 1 - padHeight * 2));
		_borderLeft.width = borderSize;
		_borderLeft.height = Futile.screen.height - _borderTop.height - _borderBottom.height;
		_borderLeft.anchorX = 0;
		_borderLeft.x = -Futile.screen.halfWidth;
		_borderSubContainer.AddChild(_borderLeft);
		
		_borderRight = new FSubSprite("Border", new Rect(1 - padWidth, padHeight, padWidth, 1 - padHeight * 2));
		_borderRight.width = borderSize;
		_borderRight.height = Futile.screen.height - _borderTop.height - _borderBottom.height;
		_borderRight.anchorX = 1;
		_borderRight.x = Futile.screen.halfWidth;
		_borderSubContainer.AddChild(_borderRight);
		
		_borderTopLeft = new FSubSprite("Border", new Rect(0, 1 - padHeight, padWidth, padHeight));
		_borderTopLeft.width = borderSize;
		_borderTopLeft.height = borderSize;
		_borderTopLeft.anchorX = 0;
		_borderTopLeft.anchorY = 1;
		_borderTopLeft.x = -Futile.screen.halfWidth;
		_borderTopLeft.y = Futile.screen.halfHeight;
		_borderSubContainer.AddChild(_borderTopLeft);
		
		_borderTopRight = new FSubSprite("Border", new Rect(1 - padWidth, 1 - padHeight, padWidth, padHeight));
		_borderTopRight.width = borderSize;
		_borderTopRight.height = borderSize;
		_borderTopRight.anchorX = 1;
		_borderTopRight.anchorY = 1;
		_borderTopRight.x = Futile.screen.halfWidth;
		_borderTopRight.y = Futile.screen.halfHeight;
		_borderSubContainer.AddChild(_borderTopRight);
		
		_borderBottomLeft = new FSubSprite("Border", new Rect(0, 0, padWidth, padHeight));
		_borderBottomLeft.width = borderSize;
		_borderBottomLeft.height = borderSize;
		_borderBottomLeft.anchorX = 0;
		_borderBottomLeft.anchorY = 0;
		_borderBottomLeft.x = -Futile.screen.halfWidth;
		_borderBottomLeft.y = -Futile.screen.halfHeight;
		_borderSubContainer.AddChild(_borderBottomLeft);
		
		_borderBottomRight = new FSubSprite("Border", new Rect(1 - padWidth, 0, padWidth, padHeight));
		_borderBottomRight.width = borderSize;
		_borderBottomRight.height = borderSize;
		_borderBottomRight.anchorX = 1;
		_borderBottomRight.anchorY = 0;
		_borderBottomRight.x = Futile.screen.halfWidth;
		_borderBottomRight.y = -Futile.screen.halfHeight;
		_borderSubContainer.AddChild(_borderBottomRight);



		// The starting tint. Ending overwrites the alpha every frame and sets it to 0 when it
		// finishes.
		SetBorderColor(Color.red, 0.2f);
	}
	
	/// <summary>
	/// Re-adds the hand each time, because HideTutorial removes it at the end of the fade. It goes
	/// behind the scoreboard so the score draws on top.
	/// </summary>
	private void ShowTutorial()
	{
		_tutorialHand.Reset();
		MmmFingers2Main.stageGui.AddChild(_tutorialHand);
		_tutorialHand.MoveBehindOtherNode(ScoreBoard.instance);
		_tutorialHand.Show();
	}
	
	private void HideTutorial()
	{
		Go.to(_tutorialHand, 0.2f, new TweenConfig().floatProp("alpha", 0).removeWhenComplete());
	}

	/// <summary>
	/// None and Buying leave the indicator up. Done also removes the RemoveAds button and the
	/// banner. Every finished outcome hides the indicator.
	/// </summary>
	private void BuyStateChanged()
	{
		switch(StoreManager.instance.storeBuyState)
		{
			case StoreBuyStates.None: break;
			case StoreBuyStates.Buying: break;
			case StoreBuyStates.Cancel: HideProgressIndicator(); break;
			case StoreBuyStates.Done:
				Menu.instance.RemoveExtraButton(ButtonExtraTypes.RemoveAds);
				AdsManager.instance.DestroyBanner();
				HideProgressIndicator();
			break;
			case StoreBuyStates.Error: HideProgressIndicator(); break;
		}
	}

	private void CreateProgressIndicator()
	{
		_progressIndicator = new ProgressIndicator();
		MmmFingers2Main.stageTransition.AddChild(_progressIndicator);
	}
	
	private void ShowProgressIndicator()
	{
		Go.to(_progressIndicator, 0.3f, new TweenConfig().floatProp("alpha", 1));
	}
	
	private void HideProgressIndicator()
	{
		Go.to(_progressIndicator, 0.3f, new TweenConfig().floatProp("alpha", 0).removeWhenComplete());
		// The field is cleared at once. The running tween still holds the node and removes it when
		// the fade completes.
		_progressIndicator = null;
	}
	
	/// <summary>
	/// Decides the extra buttons after a Normal game; ShowGameOver calls it only in that mode.
	/// WatchVideo and FreeGift are added first without limit. Each later offer is added only while
	/// extraButtonCount is still 1 or less (0 for NextFreeGift), so earlier offers crowd out later
	/// ones.
	/// </summary>
	private void AddExtraButtonsToGameOverMenu(bool interstitialShown)
	{
		if(AdsManager.instance.IncentivizedAdAvailable())
		{
			Menu.instance.AddExtraButton(ButtonExtraTypes.WatchVideo, 0);
		}
		
		if(FreeGiftManager.instance.state == FreeGiftStates.ShowGift)
		{
			Menu.instance.AddExtraButton(ButtonExtraTypes.FreeGift, 0);
		}
		
		// An affordable trail gives the Unlock button. With nothing affordable but something still
		// locked, and neither video nor gift shown, a ToGo hint may be shown instead.
		if(Menu.instance.extraButtonCount <= 1)
		{
			if(TrailData.instance.CountAffordableTrails() > 0)
			{
				Menu.instance.AddExtraButton(ButtonExtraTypes.Unlock, 0);
			}
			else if(TrailData.instance.CountAffordableTrails() <= 0 && TrailData.instance.CountUnlockableTrails() > 0)
			{
				if(!Menu.instance.HasExtraButton(ButtonExtraTypes.WatchVideo) && !Menu.instance.HasExtraButton(ButtonExtraTypes.FreeGift))
				{
					// The int casts truncate the balances into tens. With lastToGoDisplayedAt 45
					// (chunk 4) and balance 62 (chunk 6), the balance moved up a ten, so 62 is
					// stored and ToGo shows the lowest locked price minus 62, for example 100 - 62
					// = 38. A balance of 48 (still chunk 4) or a drop below 40 shows nothing and
					// stores nothing.
					int chunk = (int)(Stats.instance.lastToGoDisplayedAt * 0.1f);
					int chunkNow = (int)(Stats.instance.diamondsBalance * 0.1f);

					if(chunk != chunkNow)
					{
						if(chunk < chunkNow)
						{
							Stats.instance.lastToGoDisplayedAt = Stats.instance.diamondsBalance;

							int lowestLockedCost = TrailData.instance.FindLowestPriceForLockedTrail();

							int cost = lowestLockedCost - Stats.instance.diamondsBalance;
							
							Menu.instance.AddExtraButton(ButtonExtraTypes.ToGo, cost);
						}
					}
				}
			}
		}
		
		if(SocialManager.instance.areSocialFeaturesAvailable)
		{
			// Counts down on every Normal game over while social features are on, even when no
			// button is added. After a rewarded-share button is shown, it is reset to
			// NMRandom.Range(7, 15).
			Stats.instance.gamesUntilRandomRewardShare--;
			
			if(Menu.instance.extraButtonCount <= 1)
			{
				// A score above the previous record once more than one game has been played, or
				// the countdown reaching zero, offers the rewarded share.
				if((Stats.instance.scoreGame > Stats.instance.scoreRecordPrevious && Stats.instance.gamesPlayed > 1) || Stats.instance.gamesUntilRandomRewardShare <=0)
				{
					Menu.instance.AddExtraButton(ButtonExtraTypes.ShareWithReward, 0);
					
					Stats.instance.gamesUntilRandomRewardShare = NMRandom.Range(7, 15);
				}
			}
		}
		
		// The next-gift time is shown only when no other extra button is present. TimeDisplayed
		// then tells the gift manager it was shown.
		if(FreeGiftManager.instance.ShouldTimeBeDisplayed() && Menu.instance.extraButtonCount <= 0)
		{
			Menu.instance.AddExtraButton(ButtonExtraTypes.NextFreeGift, 0);
			
			FreeGiftManager.instance.TimeDisplayed();
		}
		
		// EndGame has already counted this game, so the flag is set on games 17, 34, 51 and so on.
		// The flag persists across games until there is room for the button.
		if(Stats.instance.gamesPlayed % 17 == 0)
		{
			Stats.instance.facebookButtonNeeded = true;
		}
		
		if(Stats.instance.facebookButtonNeeded)
		{
			if(Menu.instance.extraButtonCount <= 1)
			{
				Menu.instance.AddExtraButton(ButtonExtraTypes.Facebook, 0);
				
				Stats.instance.facebookButtonNeeded = false;
			}
		}
		
		// The remove-ads offer appears only after an interstitial was actually shown. The
		// buy-state handler is subscribed only if the button was really added, and StartPlaying
		// unsubscribes it under the same check.
		if(Menu.instance.extraButtonCount <= 1 && interstitialShown)
		{
            if(StoreManager.instance.storeLoadState == StoreLoadStates.Done)
			{
				// PlayerPrefs.GetInt returns 0 for a missing key, so a device that has no stored
				// flag counts as not having bought ad removal.
				if(PlayerPrefs.GetInt("HasMadeRemoveAdsPurchase") != 1)
				{
                    if(StoreManager.instance.AreInAppPurchasesAvailable())
					{
						Menu.instance.AddExtraButton(ButtonExtraTypes.RemoveAds, 0);
						if(Menu.instance.HasExtraButton(ButtonExtraTypes.RemoveAds))
						{
							StoreManager.instance.BuyStateChanged += BuyStateChanged;
						}
					}
				}
			}
		}
	}
	
	public override void Start()
	{
		// Sets Idle directly without an event, so no handler runs on page start.
		_stateMachine.state = GamePageStates.Idle;
		SoundPlayer.instance.PlayMusic("Menu", 2.5f);
		base.Start();
	}
	
	public override void Begin()
	{
		base.Begin();
	}

	public override void Destroy()
	{
		base.Destroy();
	}
	
	/// <summary>
	/// Touches reach this page only while it is on stage, because the target is registered here and
	/// removed in HandleRemovedFromStage.
	/// </summary>
	public override void HandleAddedToStage()
	{
		Futile.touchManager.AddSingleTouchTarget(this);
		base.HandleAddedToStage();
	}
	
	public override void HandleRemovedFromStage()
	{
		Futile.touchManager.RemoveSingleTouchTarget(this);
		base.HandleRemovedFromStage();
	}
	
	/// <summary>
	/// Returns early during a Daily game that is being played, so the challenge cannot change
	/// mid-run. A stale challenge is replaced with today's, and the open daily dialog is optionally
	/// slid away. The menu's daily button is refreshed on every other path.
	/// </summary>
	public void CheckIfCurrentDailyChallengeIsStillValid(bool closeDailyChallengeDialogIfOpen)
	{
		if(_stateMachine.state == GamePageStates.Playing)
		{
			if((_game.mode == GameModes.Daily))
			{
				return;
			}
		}

		if(Core.currentDailyChallange != null)
		{
			if(!DailyChallangeMananger.instance.IsChallengeStillValid(Core.currentDailyChallange))
			{
				Core.currentDailyChallange = DailyChallangeMananger.instance.GetTodaysChallengeData();
				
				if(closeDailyChallengeDialogIfOpen)
				{
					if(_dialog != null && _dialog.dialogId.Equals("DialogDailyChallenge"))
					{
						_dialog.Hide(DialogAnimations.SlideUp);
					}
				}
			}
		}
		
		Menu.instance.UpdateDailyChallengeButton();
	}
	
	/// <summary>
	/// Without a dialog the banner is always destroyed. With a dialog, it is destroyed only when
	/// the dialog is taller than the screen height minus 100. On a 960 screen the limit is 860, so
	/// a 900-high dialog removes the banner and an 800-high one keeps it. HandleDialogClosed
	/// recreates the banner either way.
	/// </summary>
	private void PrepDialogOpen(Dialog dialog = null)
	{
		Menu.instance.StopShines();

		if(dialog == null)
		{
			AdsManager.instance.DestroyBanner();
		}
		else
		{
			if(dialog.height * 0.5f > (Futile.screen.height - 100f) * 0.5f)
				AdsManager.instance.DestroyBanner();
		}
	}

	private void HandleDialogClosed(Dialog dialog)
	{
		AdsManager.instance.CreateBanner();
		
		if(dialog.dialogId.Equals("DialogSettings"))
		{
			// Language and ad-removal presses close settings only to reopen them at once, so they
			// are rebuilt with the new state. These branches clear and replace _dialog themselves
			// and return before the shared cleanup at the end.
			if(dialog.lastPressedButtonData != null && dialog.lastPressedButtonData.Equals("LANGUAGE"))
			{
				_dialog.DialogClosed -= HandleDialogClosed;
				_dialog.RemoveFromContainer();
				_dialog = null;
				
				PrepDialogOpen();
				
				_dialog = new DialogSettings();
				_dialog.Show(DialogAnimations.Instant);
				MmmFingers2Main.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;

				Menu.instance.RefreshLanguage();
				
				return;
			}
			else if(dialog.lastPressedButtonData != null && dialog.lastPressedButtonData.Equals("REMOVEADS"))
			{
				_dialog.DialogClosed -= HandleDialogClosed;
				_dialog.RemoveFromContainer();
				_dialog = null;
				
				PrepDialogOpen();
				
				_dialog = new DialogSettings();
				_dialog.Show(DialogAnimations.Instant);
				MmmFingers2Main.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;
				
				return;
			}
		}
		else if(dialog.dialogId.Equals("DialogSecretSettings"))
		{
			Menu.instance.UpdateChallengeButton();
		}
		else if(dialog.dialogId.Equals("DialogUnlock"))
		{
			DialogUnlock du = dialog as DialogUnlock;
			switch(du.mode)
			{
				case DialogUnlockModes.Trail: 
				// In trail mode the Unlock button stays only when the dialog was left with Close.
				if(!dialog.lastPressedButtonData.Equals("Close"))
				{
					Menu.instance.RemoveExtraButton(ButtonExtraTypes.Unlock);
				}
				break;
				
				case DialogUnlockModes.Gift: 
				
				// Gift mode fetches a new incentivized ad and always removes the FreeGift button.
				AdsManager.instance.FetchIncentivizedAd();
				
				Menu.instance.RemoveExtraButton(ButtonExtraTypes.FreeGift);
				
				break;
			}
		}
		else if(dialog.dialogId.Equals("DialogTrails"))
		{
			// After browsing trails, the Unlock button is dropped if no trail is affordable any
			// more.
			if(Menu.instance.HasExtraButton(ButtonExtraTypes.Unlock))
			{
				if(TrailData.instance.CountAffordableTrails() <= 0)
				{
					Menu.instance.RemoveExtraButton(ButtonExtraTypes.Unlock);
				}
			}

			MmmFingers2Main.instance.clippedGuiCamera.enabled = false;
		}
		else if(dialog.dialogId.Equals("DialogDailyChallenge"))
		{
			DialogDailyChallenge dc = _dialog as DialogDailyChallenge;
			
			// startGame comes from the dialog or from the ad-success handler, and Start_Daily is
			// handled only in Idle. When no game is started but the last game was Daily, the menu
			// logo is shown again.
			if(dc.startGame)
			{
				_stateMachine.HandleEvent(GamePageEvents.Start_Daily);
			}
			else 
			{
				if(_game.mode == GameModes.Daily)
				{
					Menu.instance.ShowLogo();
				}
			}
		}
		else if(dialog.dialogId.Equals("DialogChallenges"))
		{
			DialogChallenges dc = _dialog as DialogChallenges;
			
			if(dc.startGame)
			{
				_stateMachine.HandleEvent(GamePageEvents.Start_Challenge);
			}
			else 
			{
				if(_game.mode == GameModes.Challenge)
				{
					Menu.instance.ShowLogo();
				}
			}
		}
		
		
		
		// The shared cleanup for every dialog that did not return early: refresh the buttons,
		// unsubscribe, take the dialog off stage and free the slot.
		Menu.instance.UpdateButtons();
		
		_dialog.DialogClosed -= HandleDialogClosed;
		_dialog.RemoveFromContainer();
		_dialog = null;
	}
	
	/// <summary>
	/// The three start methods share the same lead-in: hide the diamond bar, detach the border,
	/// close the menu, show the in-game scoreboard and drop the banner. Normal mode then gets a
	/// fresh random seed before StartNewGame moves to Starting.
	/// </summary>
	void StartNormalGame()
	{
		DiamondBar.instance.HideDiamond();

		_borderSubContainer.RemoveFromContainer();
		
		Menu.instance.Close(false);
		ScoreBoard.instance.ShowGame();
		AdsManager.instance.DestroyBanner();

		SoundPlayer.instance.StopMusic();
		
		Splatters.instance.AgeSplatters();

		Core.activeSeed = NMRandom.Int();

		StartNewGame(GameModes.Normal);
	}
	
	/// <summary>
	/// Runs when Starting sees the monster open and the menu closed. A finger already down skips
	/// the tutorial. The buy-state handler is dropped under the same button check used to add it.
	/// The diamond balance stops auto-updating until ShowGameOver turns it back on.
	/// </summary>
	void StartPlaying()
	{
		Monster.instance.RemoveFromContainer();

		if(Menu.instance.HasExtraButton(ButtonExtraTypes.RemoveAds))
		{
			StoreManager.instance.BuyStateChanged -= BuyStateChanged;
		}

		if(Core.touched)
		{
			_stateMachine.state = GamePageStates.Playing;
		}
		else
		{
			ShowTutorial();
			
			_stateMachine.state = GamePageStates.Tutorial;
		}
		
		DiamondBar.instance.autoUpdateBalance = false;

		_progress = 0;
	}
	
	/// <summary>
	/// Records the round by mode and then saves stats once. normalEnding becomes false only for a
	/// cleared challenge, which skips the red flash and the border.
	/// </summary>
	void EndGame()
	{
		bool normalEnding = true;

		Stats.instance.gamesPlayed++;

		switch(_game.mode)
		{

		case GameModes.Normal:
			// scorePrevious must take the old scoreLast before scoreLast is overwritten with this
			// game's score.
			Stats.instance.scorePrevious = Stats.instance.scoreLast;
			Stats.instance.scoreLast = Stats.instance.scoreGame;
			Stats.instance.UpdateAverage(_game.mode);
			Stats.instance.UpdateRecords(_game.mode);

			ScoresAndAchievementsManager.instance.ReportScore(Stats.instance.scoreLast, Leaderboards.Best_Score);
			ScoresAndAchievementsManager.instance.LoadScores(Leaderboards.Best_Score, LeaderboardTimeScopes.AllTime, false);

			string eventName = "gameOver";
			
			Dictionary<string, object> eventData = new Dictionary<string, object>();
			eventData.Add("score", Stats.instance.scoreGame);
			eventData.Add("record", Stats.instance.scoreRecord);
			eventData.Add("diamondsCollected", Stats.instance.diamondsCollectedGame);
			eventData.Add("diamondsBalance", Stats.instance.diamondsBalance);
			eventData.Add("trail", Settings.instance.activeTrail);
			eventData.Add("completion", LocalAchievements.instance.CalcCompletion());
			Analytics.CustomEvent(eventName, eventData);
			
			break;

		case GameModes.Daily:
			Stats.instance.dailyChallengesPlayed++;

			Stats.instance.lastDailyChallengePlayedDateTime = System.DateTime.Now;

			// Only a score above the stored daily record is reported. It goes to the leaderboard
			// for the challenge's date, the set's lastScoreLoadTime is pushed to -1000, the new
			// record is saved, and the streak is reported.
			if(Stats.instance.scoreGame > Core.currentDailyChallange.record)
			{
				Leaderboards leaderboard = Core.FindLeaderboardForDate(Core.currentDailyChallange.date);

				ScoresAndAchievementsManager.instance.ReportScore(Stats.instance.scoreGame, leaderboard);

				ScoreSet scoreSet = ScoresAndAchievementsManager.instance.GetScoreSet(leaderboard);
				scoreSet.lastScoreLoadTime = -1000;

				Core.currentDailyChallange.record = Stats.instance.scoreGame;
				DailyChallangeMananger.instance.Save();

				ScoresAndAchievementsManager.instance.ReportScore(DailyChallangeMananger.instance.dailyChallengesStreak, Leaderboards.Best_Daily_Challenge_Streak);
			}

			Debug.Log("Core.currentDailyChallange.date: " + Core.currentDailyChallange.date);

			eventName = "gameOverDailyChallenge";
			
			eventData = new Dictionary<string, object>();

			eventData.Add("date", Core.currentDailyChallange.date);
			eventData.Add("seed", Core.currentDailyChallange.GetSeed());
			eventData.Add("attempts", Core.currentDailyChallange.attempts);
			eventData.Add("record", Core.currentDailyChallange.record);

			eventData.Add("dailyChallengesPlayed", Stats.instance.dailyChallengesPlayed);
			eventData.Add("dailyChallengesStreak", DailyChallangeMananger.instance.dailyChallengesStreak);
			eventData.Add("dailyChallengesStreakRecord", DailyChallangeMananger.instance.dailyChallengesStreakRecord);

			eventData.Add("completion", LocalAchievements.instance.CalcCompletion());
			Analytics.CustomEvent(eventName, eventData);
			
			break;

		case GameModes.Challenge:
			if(Core.activeChallenge != null)
			{
				if(Stats.instance.scoreGame > Core.activeChallenge.bestScore)
				{
					Core.activeChallenge.bestScore = Stats.instance.scoreGame;
				}

				// A cleared challenge adds to clearCount and saves the data. The first clear also
				// sets Core.doClearedAnimation.
				if(_game.cleared)
				{
					normalEnding = false;

					Core.activeChallenge.clearCount++;
					ChallengesData.instance.Save();

					if(Core.activeChallenge.clearCount == 1)
					{
						Core.doClearedAnimation = true;
					}

					Menu.instance.UpdateButtons();
				}

				eventName = "gameOverChallenge";
				
				eventData = new Dictionary<string, object>();
				eventData.Add("challengeName", "Challenge_" + Core.activeChallenge.challengesSetId + "_" + Core.activeChallenge.challengeId);
				eventData.Add("setId", Core.activeChallenge.challengesSetId);
				eventData.Add("challengeId", Core.activeChallenge.challengeId);
				eventData.Add("succes", _game.cleared);
				eventData.Add("attemptCount", Core.activeChallenge.attemptCount);
				eventData.Add("clearCount", Core.activeChallenge.clearCount);
				eventData.Add("bestScore", Core.activeChallenge.bestScore);
				eventData.Add("completion", LocalAchievements.instance.CalcCompletion());
				Analytics.CustomEvent(eventName, eventData);
			}

			break;
		}

		Stats.instance.Save();
			
		SoundPlayer.instance.StopMusic();
		
		if(normalEnding)
		{
			// The border is attached here and pulses through the Ending state.
			MmmFingers2Main.instance.FlashRed();
			
			_borderContainer.AddChild(_borderSubContainer);
		}

		_stateMachine.state = GamePageStates.Ending;

		_progress = 0;
	}
	
	/// <summary>
	/// Entered from Ending after one second. The result of ShowInterstitial decides whether the
	/// remove-ads offer can appear and whether the rate dialog is tried.
	/// </summary>
	void ShowGameOver()
	{
		LocalAchievements.instance.Check(false);
		Splatters.instance.Save();
		
		_monsterContainer.AddChild(Monster.instance);
		Monster.instance.Close(false);

		DiamondBar.instance.autoUpdateBalance = true;
		
		SoundPlayer.instance.PlayMusic("Menu", 2.5f);
		
		bool interstitialShown = false;

		interstitialShown = AdsManager.instance.ShowInterstitial();
		
		Menu.instance.Reset();
		ScoreBoard.instance.ShowGameOver(_game.mode, 0.5f);
		
		if(_game.mode == GameModes.Normal)
		{
			AddExtraButtonsToGameOverMenu(interstitialShown);
			ScoreBoard.instance.AddMedal();
			
			if(!interstitialShown)
			{
				if(!Menu.instance.HasExtraButton(ButtonExtraTypes.Rate))
				{
					RateManager.instance.ShowRateDialog(false);
				}
			}
		}
		
		DiamondBar.instance.ShowDiamond(10000, 0.5f);
		
		AdsManager.instance.CreateBanner();
		
		float completion = LocalAchievements.instance.CalcCompletion();

		// The completion bar is queued when completion moved by more than 0.2, reached 100, or a
		// medal was won, and the one-decimal texts also differ. From 45.0 to 45.15 nothing is
		// shown and 45.0 is kept. From 45.0 to 45.3 the bar shows. With a medal but 45.04 against
		// 45.0, both texts read 45.0, so nothing is shown.
		float completionDif = Mathf.Abs(completion - Stats.instance.lastReportedCompletionPercentage);
		if(completionDif > 0.2f || completion >= 100 || ScoreBoard.instance.HasMedal())
		{
			string c = completion.ToString("N1");
			string last = Stats.instance.lastReportedCompletionPercentage.ToString("N1");

			if(!c.Equals(last))
			{
				// Waits 3.1 s after a medal or a non-Normal game, otherwise 2.0 s. The delay is
				// dropped to 0 when other messages are already open or queued.
				float delay = ScoreBoard.instance.HasMedal() || _game.mode != GameModes.Normal ? 3.1f : 2.0f;

				if(MessageBar.instance.IsMessageOpen() || MessageBar.instance.GetQueueLength() > 0)
				{
					delay = 0;
				}

				MessageBar.instance.AddProgressToQueue(TextManager.GetInstance().GetText("GAME_COMPLETION_MESSAGE_BAR"), Stats.instance.lastReportedCompletionPercentage, completion, delay, 3f);
							
				Stats.instance.lastReportedCompletionPercentage = completion;

				Stats.instance.Save();
			}
		}
		
		
		
		
		// GameOver then waits for the monster to close, and outside Normal mode also for 1.5 s.
		_stateMachine.state = GamePageStates.GameOver;

		_progress = 0;
	}

	void StartDailyGame()
	{ 
		DiamondBar.instance.HideDiamond();

		_borderSubContainer.RemoveFromContainer();
		
		Menu.instance.Close(false);
		ScoreBoard.instance.ShowGame();
		AdsManager.instance.DestroyBanner();
		
		if(Core.currentDailyChallange != null)
		{
			// The label shows the challenge date's day of the month.
			_labelDate.text = string.Empty + Core.currentDailyChallange.date.Day;
			_dateContainer.isVisible = true;
		}
		
		// The run uses the challenge's seed instead of a random one.
		Core.activeSeed = Core.currentDailyChallange.GetSeed();
		
		StartNewGame(GameModes.Daily);
	}
	
	void StartSharing()
	{
		// Menu, monster, scoreboard and diamond bar are put into their sharing layout, and the
		// Sharing state polls SocialManager until it is idle again.
		Stats.instance.skipNextSessionReset = true;
		
		Menu.instance.PrepSharing();
		
		string shareText = string.Empty;
		
		switch(_game.mode)
		{
		case GameModes.Normal:
			// Normal mode shares scoreLast and Daily shares scoreGame, both with thousands
			// separators. Any other mode shares an empty string.
			shareText = string.Format(TextManager.GetInstance().GetText("SHARE_TEXT_SCORE"), Stats.instance.scoreLast.ToString("#,##0"));
			break;
		case GameModes.Daily:
			Debug.Log("Stats.instance.scoreGame: " + Stats.instance.scoreGame);
			
			shareText = string.Format(TextManager.GetInstance().GetText("SHARE_TEXT_CHALLENGE"), Stats.instance.scoreGame.ToString("#,##0"));

			break;
		}
		
		if(Menu.instance.HasExtraButton(ButtonExtraTypes.ShareWithReward))
		{
			SocialManager.instance.Share(shareText, ShareTypes.Rewarded);
		}
		else
		{
			SocialManager.instance.Share(shareText, ShareTypes.Normal);
		}
		
		Monster.instance.PrepSharing();
		ScoreBoard.instance.PrepSharing();

		DiamondBar.instance.HideDiamond();
		
		_stateMachine.state = GamePageStates.Sharing;
	}
	
	void EndSharing()
	{
		// Restores what StartSharing changed and returns to Idle with the timer reset, so the 2 s
		// start delay applies again.
		DiamondBar.instance.ShowDiamond(100000, 0);
		
		Menu.instance.EndSharing();
		Monster.instance.StopSharing();
		ScoreBoard.instance.StopSharing();
		
		_stateMachine.state = GamePageStates.Idle;

		_progress = 0;
	}

	void ReturnToIdle()
	{
		// Clears the finished round from the stage before Idle.
		_game.CleanUp();
		_game.RemoveFromContainer();
		Background.instance.Disable();

		// Clearing touched means the next round needs a fresh touch, and an untouched start shows
		// the tutorial in StartPlaying.
		Core.touched = false;
		
		_dateContainer.isVisible = false;
		
		// After a Daily or Challenge round, the matching dialog is reopened if none is open, so
		// the player lands back on that screen.
		if(_dialog == null && _game.mode == GameModes.Daily && Core.currentDailyChallange != null)
		{
			_dialog = new DialogDailyChallenge(Core.currentDailyChallange, false);
			_dialog.Show(DialogAnimations.SlideDown);
			MmmFingers2Main.stageGui.AddChild(_dialog);
			PrepDialogOpen(_dialog);
			_dialog.DialogClosed += HandleDialogClosed;
		}

		if(_dialog == null && _game.mode == GameModes.Challenge && Core.activeChallenge != null)
		{
			_dialog = new DialogChallenges();
			_dialog.Show(DialogAnimations.SlideDown);
			MmmFingers2Main.stageGui.AddChild(_dialog);
			PrepDialogOpen(_dialog);
			_dialog.DialogClosed += HandleDialogClosed;
		}
		
		_stateMachine.state = GamePageStates.Idle;
		_progress = 0;
	}
	
	void EndTutorial()
	{
		// Raised by HandleUpdate when Tutorial sees a touch or the game already playing.
		Monster.instance.RemoveFromContainer();
		
		HideTutorial();
		
		_stateMachine.state = GamePageStates.Playing; 
	}
	
	void StartChallengeGame()
	{
		DiamondBar.instance.HideDiamond();
		
		_borderSubContainer.RemoveFromContainer();
		
		Menu.instance.Close(false);
		ScoreBoard.instance.ShowGame();
		AdsManager.instance.DestroyBanner();
		
		// A negative challenge seed means the round uses a random seed.
		if(Core.activeChallenge.seed >= 0)
		{
			Core.activeSeed = Core.activeChallenge.seed;
		}
		else
		{
			Core.activeSeed = NMRandom.Int();
		}
		
		StartNewGame(GameModes.Challenge);
	}
	
	/// <summary>
	/// The shared tail of the three start methods. Starting then waits for the monster to open and
	/// the menu to close.
	/// </summary>
	private void StartNewGame(GameModes gameMode)
	{
		SoundPlayer.instance.StopMusic();
		
		Monster.instance.Open();
		
		_game.StartNewGame(gameMode);
		
		_gameContainer.AddChild(_game);
		Background.instance.Enable();
		
		_stateMachine.state = GamePageStates.Starting;
		
		_progress = 0;
		
	}
	
	public override void HandleUpdate()
	{
		// Any open dialog freezes the game, and Idle never updates it. The monster keeps updating
		// regardless.
		if(_dialog == null)
		{
			if(_stateMachine.state != GamePageStates.Idle)
			{
				_game.Update(Core.time);
			}
		}

		Monster.instance.Update(Core.time);

		if(_stateMachine.state != GamePageStates.Playing)
		{
			FreeGiftManager.instance.Update();
		}

		switch(_stateMachine.state)
		{
			case GamePageStates.Idle:
				_progress += Core.time;
		
				// Once both the monster and the menu are closed, the menu is put back on stage,
				// kept behind any open dialog, refreshed and opened.
				if(Monster.instance.state == MonsterStates.Closed && Menu.instance.menuState == MenuStates.Closed)
				{
					MmmFingers2Main.stageGui.AddChild(Menu.instance);
					if(_dialog != null)
					{
						Menu.instance.MoveBehindOtherNode(_dialog);
					}
					
					if(_dialog == null)
					{
						Menu.instance.UpdateButtons();
					}

					CheckIfCurrentDailyChallengeIsStillValid(false);
					
					Menu.instance.Open(false);
				}
				
				// A new round needs a touch, no dialog, a fully open menu and more than 2 s in
				// Idle.
				if(Core.touched && _dialog == null && Menu.instance.menuState == MenuStates.Open && _progress > 2)
				{
					Background.instance.Enable();

					_stateMachine.HandleEvent(GamePageEvents.Touch);
				}
				break;
				
			case GamePageStates.Starting:
				if(Monster.instance.state == MonsterStates.Open && Menu.instance.menuState == MenuStates.Closed)
				{
					Menu.instance.RemoveFromContainer();
					_stateMachine.HandleEvent(GamePageEvents.Done);
				}
				break;
				
			case GamePageStates.Tutorial:
				if(Core.touched || _game.state == GameStates.Playing)
				{
					_stateMachine.HandleEvent(GamePageEvents.Touch);
				}
				break;
				
			case GamePageStates.Playing:
				// This check and the release check below can both fire in the same frame. The
				// second Game_Over has no handler in Ending, so EndGame runs only once.
				if(_game.state == GameStates.Game_Over)
				{
					_stateMachine.HandleEvent(GamePageEvents.Game_Over);
				}

				// A finger lifted for more than 0.25 s ends the round unless in screenshot mode.
				// After a release at 10.0 s, nothing happens at 10.2 s and the round ends at 10.3
				// s, unless a new touch set Core.touched in between.
				if(!Core.touched && _game.state == GameStates.Playing && Time.timeSinceLevelLoad - _lastReleaseTime > 0.25 && !Core.screenshotMode)
				{
					_game.GameOverRelease();

					_stateMachine.HandleEvent(GamePageEvents.Game_Over);
				}
				
				break;
				
			case GamePageStates.Ending:
				// Ends after 1 s. _borderProgress grows by 10 per second and the cosine repeats
				// every 1.0, so the alpha swings between 0.2 and 0.6 ten times a second. It is set
				// to 0 before Done.
				_progress += Core.time * 1;
				_borderProgress += Core.time * 10;
				
				SetBorderColor(Color.red, Mathf.Cos(_borderProgress * Mathf.PI * 2) * 0.2f + 0.4f);
				
				if(_progress >= 1)
				{
					SetBorderColor(Color.red, 0);
					_stateMachine.HandleEvent(GamePageEvents.Done);
				}
				break;
				
			case GamePageStates.GameOver:
				_progress += Core.time;
				
				if(_game.mode == GameModes.Normal)
				{
					if(Monster.instance.state == MonsterStates.Closed)
					{
						_stateMachine.HandleEvent(GamePageEvents.Done);
					}
				}
				else
				{
					if(Monster.instance.state == MonsterStates.Closed && _progress > 1.5f)
					{
						_stateMachine.HandleEvent(GamePageEvents.Done);
					}
				}
				break;
				
			case GamePageStates.Sharing:
				// SocialManager is updated only here, and its return to Idle ends sharing.
				SocialManager.instance.Update(Core.time);
				
				if(SocialManager.instance.state == SocialManagerStates.Idle)
				{
					_stateMachine.HandleEvent(GamePageEvents.Done);
				}
				break;
		}
	}
	
	/// <summary>
	/// During play, a new touch more than 20 px from the last recorded position ends the round. The
	/// comparison uses squared distance against 400. From (100,100), a touch at (115,112) gives 369
	/// and play goes on, (120,100) gives exactly 400 and play goes on, and (121,100) gives 441 and
	/// the round ends. The touch is always claimed.
	/// </summary>
	public bool HandleSingleTouchBegan(FTouch touch)
	{
		if(_stateMachine.state == GamePageStates.Playing)
		{
			float d = NMMath.calcSquaredDistance(Core.touchPosScreen.x, Core.touchPosScreen.y, touch.position.x, touch.position.y);
			if(d > 20 * 20 && !Core.screenshotMode)
			{
				_game.GameOverRelease();

				_stateMachine.HandleEvent(GamePageEvents.Game_Over);
			}
		}
		
		Core.touched = true;
		Core.touchPosScreen = touch.position;
		
		return true;
	}
	
	public void HandleSingleTouchMoved(FTouch touch)
	{        
		Core.touchPosScreen = touch.position;
	}
	
	public void HandleSingleTouchEnded(FTouch touch)
	{
		// The release time feeds the 0.25 s grace check in Playing, and the release position is
		// what the next touch is measured against.
		_lastReleaseTime = Time.timeSinceLevelLoad;

		Core.touchPosScreen = touch.position;
		
		Core.touched = false;
	}
	
	public void HandleSingleTouchCanceled(FTouch touch)
	{
		// A cancelled touch counts as a release, so it can also end the round after the grace
		// time.
		HandleSingleTouchEnded(touch);
	}
}
