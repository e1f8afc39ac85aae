using UnityEngine;
using System.Collections.Generic;

public class ButtonBar : FContainer {
	private FButtonScale _buttonMenu;

	public FButtonScale buttonSettings;
	public FButtonScale buttonStats;
	public FButtonScale buttonTrails;
	public FButtonScale buttonZalmevel;

	public OnlineButtonsTray onlineButtonsTray;
	public FButtonScale buttonOnline;
	public FButtonScale buttonLeaderboards;
	public FButtonScale buttonAchievements;

	public ButtonDate buttonDaily;
	public ButtonShine buttonChallenges;

	private FSpacer _challengeProgressSpacer;
	public NMLabel labelChallengeProgress;

	private float _buttonSpacing = 0.0f;
	private float _openProgress = 0.0f;
	private float _openDest = 0.0f;

	private List<FButtonScale> _subButtons = new List<FButtonScale>();

	public ButtonBar() {
		buttonTrails = new FButtonScale("Button_Trails", 10.0f);
		AddChild(buttonTrails);
		_subButtons.Add(buttonTrails);

		buttonStats = new FButtonScale("Button_Stats", 10.0f);
		AddChild(buttonStats);
		_subButtons.Add(buttonStats);

		#if UNITY_IOS
		string onlineButton = "Button_Game_Center";
		string leaderboardButton = "Button_Leaderboards";
		string achievementsButton = "Button_Achievements";
		#elif UNITY_ANDROID
		string onlineButton = "Button_Google_Play";
		string leaderboardButton = "Button_Leaderboards_Google_Play";
		string achievementsButton = "Button_Achievements_Google_Play";
		#else
		string onlineButton = "Button_Game_Center";
		string leaderboardButton = "Button_Leaderboards";
		string achievementsButton = "Button_Achievements";
		#endif

		buttonOnline = new FButtonScale(onlineButton, 10.0f);
		AddChild(buttonOnline);
		_subButtons.Add(buttonOnline);

		buttonLeaderboards = new FButtonScale(leaderboardButton, 10.0f);
		AddChild(buttonLeaderboards);

		buttonAchievements = new FButtonScale(achievementsButton, 10.0f);
		AddChild(buttonAchievements);

		onlineButtonsTray = new OnlineButtonsTray(
			buttonLeaderboards,
			buttonAchievements
		);
		onlineButtonsTray.Reset();
		AddChild(onlineButtonsTray);
		onlineButtonsTray.MoveToBack();

		buttonZalmevel = new FButtonScale("Button_Zalmevel", 10.0f);
		AddChild(buttonZalmevel);
		_subButtons.Add(buttonZalmevel);

		buttonSettings = new FButtonScale("Button_Settings", 10.0f);
		AddChild(buttonSettings);
		_subButtons.Add(buttonSettings);

		_buttonMenu = new FButtonScale("Button_Menu", 10.0f);
		AddChild(_buttonMenu);

		buttonDaily = new ButtonDate("Button_Daily", "Button_Daily_Off", false);
		AddChild(buttonDaily);

		buttonChallenges = new ButtonShine("Button_Challenges");
		AddChild(buttonChallenges);

		_buttonSpacing = _buttonMenu.sprite.height + Defines.GUI_SPACING;

		_challengeProgressSpacer = new FSpacer(FSpacerType.Vertical, false);
		AddChild(_challengeProgressSpacer);

		labelChallengeProgress = new NMLabel(Defines.font, "0%", 140);
		labelChallengeProgress.shouldDestroyOnRemoveFromStage = false;
		labelChallengeProgress.color = Defines.textColor;
		_challengeProgressSpacer.AddChild(labelChallengeProgress);
		_challengeProgressSpacer.UpdatePositions();
		labelChallengeProgress.y = -13.0f;

		FSliceSprite barBg = new FSliceSprite("Bar", buttonChallenges.sprite.width, buttonChallenges.sprite.height + 5.0f, 10.0f, 10.0f, 10.0f, 10.0f);
		barBg.alpha = 0.2f;
		_challengeProgressSpacer.AddStaticChild(barBg);
		barBg.MoveToBack();
		_challengeProgressSpacer.MoveToBack();

		buttonChallenges.content = _challengeProgressSpacer;

		PositionButtons();

		_buttonMenu.SignalRelease += delegate(FButton button) {
			if(_openDest <= 0.0f) {
				// Open
				_openDest = 1.0f;


				NoodleBackHandler.SetStateWithDelegate(NoodleBackHandler.State.BOOT_BASE, delegate() {
					_openDest = 0.0f;	// Animate close
					NoodleBackHandler.PopStack();
					onlineButtonsTray.Close();
				});
			}
			else {
				// Close
				_openDest = 0.0f;

				NoodleBackHandler.PopStack();
			}

			onlineButtonsTray.Close();
		};

		buttonOnline.SignalRelease += delegate (FButton button) {
			if(onlineButtonsTray.state == OnlineButtonsTrayStates.Closed) {
				onlineButtonsTray.Open(buttonOnline.x, buttonOnline.y);
			}
			else if(onlineButtonsTray.state == OnlineButtonsTrayStates.Open) {
				onlineButtonsTray.Close();
			}
		};

		buttonLeaderboards.SignalRelease += delegate(FButton button) {
			ScoresAndAchievementsManager.instance.ShowLeaderboard(Leaderboards.Best_Score, LeaderboardTimeScopes.AllTime);
		};

		buttonAchievements.SignalRelease += delegate(FButton button) {
			if(ScoresAndAchievementsManager.instance.connected) {
				ScoresAndAchievementsManager.instance.ShowAchievements();
			}
			else {
				Dialog dialog = new DialogAchievements();
				dialog.Show(DialogAnimations.SlideLeft);
				dialog.DialogClosed += delegate (Dialog d) {
					d.RemoveFromContainer();
				};
				MmmFingers2Main.stageGui.AddChild(dialog);
			}
		};
	}

	public override void HandleAddedToStage() {
		ListenForUpdate(Update);
		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage() {
		RemoveListenForUpdate();
		base.HandleRemovedFromStage();
	}

	public void Close() {
		Debug.Log("[ButtonBar] Close");
		if(_openDest > 0.0f) {
			NoodleBackHandler.PopStack();
		}
		_openProgress = 0.0f;
		_openDest = 0.0f;

		PositionButtons();
	}

	private void PositionButtons() {
		// Open
		float runningYPos = 0.0f;
		_buttonMenu.y = runningYPos;
		runningYPos -= _buttonSpacing;

		foreach(FButtonScale button in _subButtons) {
			button.x = NMMath.Lerp(-width * 2, width * 0.25f, NMMath.EaseOutBack(_openProgress));
			button.y = runningYPos;
			runningYPos -= _buttonSpacing * NMMath.EaseOutBack(_openProgress);
		}

		buttonDaily.y = runningYPos;
		runningYPos -= _buttonSpacing;

		buttonChallenges.y = runningYPos;
		runningYPos -= _buttonSpacing;

		onlineButtonsTray.x = buttonOnline.x;
		onlineButtonsTray.y = buttonOnline.y;

		// Closed
		if(Stats.instance.gamesPlayed == 0) {
			buttonDaily.x = -10000.0f;
			buttonChallenges.x = -10000.0f;
		}
		else {
			buttonDaily.x = 0.0f;
			buttonChallenges.x = 0.0f;
		}

		_challengeProgressSpacer.x = buttonChallenges.x;
		_challengeProgressSpacer.y = buttonChallenges.y - (buttonChallenges.sprite.height * 0.5f) + 5.0f;
	}

	public void Update() {
		if(_openProgress != _openDest) {
			_openProgress = NMMath.Merge(_openProgress, _openDest, 2.5f * Core.time);
			PositionButtons();
		}
	}

	public float width {
		get {
			return _buttonMenu.sprite.width + Defines.GUI_SPACING * 2.0f;
		}
	}
}
