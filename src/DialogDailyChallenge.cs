/*
 * Shows the daily challenge dialog: a bar of five date buttons ending at the current challenge, a
 * five-row leaderboard for the selected date, the player's score and streak, and play or retry
 * buttons chosen from the day's attempt count. The constructor builds the layout, then calls
 * RefreshLeaderboard, which either fills the rows from a recently loaded score set or sets
 * _loadState so that the per-frame Update drives a delayed load through
 * ScoresAndAchievementsManager. The date buttons and the scope switch blank the rows and rerun
 * that path for the current selection. Play, diamond and video buttons set startGame and
 * _lastPressedButtonData before hiding the dialog, and the video path finishes in AdSucces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stages of the leaderboard refresh run by Update: Delay waits on a timer, Needs_Refresh waits
/// until the score manager is not mid-load, Loading waits for a requested load to finish, and Idle
/// does nothing.
/// </summary>
enum DailyChallengeLoadStates
{
    Idle,
    Delay,
    Needs_Refresh,
    Loading
}

public class DialogDailyChallenge : DialogMmmFingers2
{
    NMButton _buttonPlay;
    NMButton _buttonPlayVideo;
    NMButton _buttonPlayDiamonds;
    NMLabel _messageLabel;

    FSpacer _spacerBestScoresHeader;
    NMLabel _labelBestScoresHeader;
    DailyChallengeData _dailyChallengeData;

    /// <summary>
    /// Set just before the dialog hides when the player chose to play or retry; closing with the
    /// close button leaves it false.
    /// </summary>
    public bool startGame = false;
    bool _forceLeaderboardLoad = false;

    List<ButtonDate> _dateButtons = new List<ButtonDate>();
	ButtonDate _activeDateButton;

    /// <summary>
    /// Static, so the Friends or Global choice carries over to later instances of this dialog.
    /// </summary>
    static LeaderboardPlayerScopes _currentPlayerScope = LeaderboardPlayerScopes.Friends;

    /// <summary>
    /// Marker under the selected date button; the fields below hold its slide, from _pointerStartX
    /// to _pointerEndX as _pointerProgress goes from 0 to 1.
    /// </summary>
    FSprite _pointer;
    bool _pointerMoving = false;
    float _pointerProgress = 0.0f;
    float _pointerStartX = 0.0f;
    float _pointerEndX = 0.0f;

    NMLabel _labelScore;
    NMLabel _labelStreak;

    List<NMLabel> _numberLabels = new List<NMLabel>();
    List<NMLabel> _nameLabels = new List<NMLabel>();
    List<NMLabel> _scoreLabels = new List<NMLabel>();
    /// <summary>
    /// Width of one leaderboard row, overwritten by each AddScoreLine call; all rows share the same
    /// width, and ListScores uses it to right-align score labels after their text changes.
    /// </summary>
    float leaderboardWidth;

    DailyChallengeLoadStates _loadState = DailyChallengeLoadStates.Idle;
    float _loadProgress = 0.0f;
    /// <summary>
    /// Wait before the first leaderboard load; Update sets it to zero once it has elapsed, so any
    /// later Delay state passes on the next frame.
    /// </summary>
    float _delayNeeded = 2f;

    /// <summary>
    /// The play buttons slide between _buttonsPlayY (progress 1) and _buttonsHiddenY (progress 0),
    /// with Update easing _buttonsProgress toward _buttonsProgressDest.
    /// </summary>
    FSpacer _playButtonsSpacer;
    float _buttonsPlayY;
    float _buttonsHiddenY;
    float _buttonsProgress;
    float _buttonsProgressDest;

    NMButton _buttonHelp;
    FSprite _progressIndicator;
    float _progressIndicatorProgress = 0.0f;
    NMLabel _labelError;

    bool _rulesDialogAllowed;

    /// <summary>
    /// Builds the dialog top to bottom; the order matters because RefreshLeaderboard reads
    /// _activeDateButton, _progressIndicator and _labelError, which only AddDailyButtonsBar and
    /// AddScoreLine create.
    /// </summary>
    public DialogDailyChallenge(DailyChallengeData dailyChallengeData, bool rulesDialogAllowed = true)
        : base("DialogDailyChallenge")
    {
        _dailyChallengeData = dailyChallengeData;

        _rulesDialogAllowed = rulesDialogAllowed;

        // title
        StartContent();
        AddHeader(TextManager.GetInstance().GetText("DAILY_CHALLENGE"), 200f);

        AddDummy(1);

        AddDailyButtonsBar();

        AddDummy(0.1f);

        FSprite line0 = AddLine(Futile.screen.width * 0.5f);

        // scores
        _spacerBestScoresHeader = new FSpacer(FSpacerType.Horizontal);
        _spacerBestScoresHeader.spacing = Defines.GUI_SPACING;
        _content.AddChild(_spacerBestScoresHeader);

        var headerText =
            (_currentPlayerScope == LeaderboardPlayerScopes.Friends) ?
            string.Format(TextManager.GetInstance().GetText("BEST_SCORES_FRIENDS"), _dailyChallengeData.record) :
            string.Format(TextManager.GetInstance().GetText("BEST_SCORES_GLOBAL"), _dailyChallengeData.record);

        _labelBestScoresHeader = new NMLabel(Defines.font, headerText, Defines.textFontSize);
        _labelBestScoresHeader.color = Defines.textColor;
        _spacerBestScoresHeader.AddChild(_labelBestScoresHeader);

        NMButton buttonSwitch = NMButton.Create("Button_Switch");
        _spacerBestScoresHeader.AddChild(buttonSwitch);

        _spacerBestScoresHeader.UpdatePositions();
        _spacerBestScoresHeader.height -= 10;

        FSpacer spacerScores = new FSpacer(FSpacerType.Vertical);

        // Five placeholder rows, striped by giving only rows 1, 3 and 5 a visible background;
        // ListScores later fills them by index.
        AddScoreLine(spacerScores, 1, string.Empty, 0, true);
        AddScoreLine(spacerScores, 2, string.Empty, 0, false);
        AddScoreLine(spacerScores, 3, string.Empty, 0, true);
        AddScoreLine(spacerScores, 4, string.Empty, 0, false);
        AddScoreLine(spacerScores, 5, string.Empty, 0, true);
        spacerScores.UpdatePositions();
        _content.AddChild(spacerScores);
        
        // everything below here is fixed size
        if (_dailyChallengeData.record > 0)
        {
            // A record of zero or less shows a dash instead of a number.
            _labelScore = new NMLabel(Defines.font, string.Format(TextManager.GetInstance().GetText("YOUR_SCORE"), NMUtils.GetFormattedValue(_dailyChallengeData.record)), Defines.textFontSize);
        }
        else
        {
            _labelScore = new NMLabel(Defines.font, string.Format(TextManager.GetInstance().GetText("YOUR_SCORE"), "-"), Defines.textFontSize);
        }

        _labelScore.color = Defines.textColor;
        _content.AddChild(_labelScore);

        // The streak line appears when the streak is above one, or when today's challenge has been
        // tried at least once even with a streak of zero or one.
        if (DailyChallangeMananger.instance.dailyChallengesStreak > 1 || _dailyChallengeData.attempts > 0)
        {
            _labelStreak = new NMLabel(Defines.font, string.Format(TextManager.GetInstance().GetText("DAILY_STREAK"), DailyChallangeMananger.instance.dailyChallengesStreak), Defines.textFontSize);
            _labelStreak.color = Defines.textColor;
            _content.AddChild(_labelStreak);
        }

        FSprite line1 = AddLine(Futile.screen.width * 0.5f);

        CreatePlayButtons();
        
        EndContent(DialogModes.FixedSize);
        AddCornerCloseButton();

        _lastPressedButtonData = string.Empty;

        ListenForUpdate(Update);

        // Captured after EndContent so the shown position is the laid-out one; the hidden position
        // puts the spacer's center half its height beyond -halfHeight, so the whole spacer lies
        // past the bottom edge.
        _buttonsPlayY = _playButtonsSpacer.y;
        _buttonsHiddenY = -(Futile.screen.halfHeight + _playButtonsSpacer.height * 0.5f);
        // Starts fully shown because the initial selection is the current challenge.
        _buttonsProgress = 1.0f;
        _buttonsProgressDest = 1.0f;

        // Forced so the first load skips the 60-second reuse check in Update's Needs_Refresh
        // state.
        RefreshLeaderboard(true);

        AddHeaderbackground();

        // Line widths are set once the content width is final; the help button's x below depends
        // on line0.width.
        line0.width = _content.width - Defines.GUI_SPACING * 8;
        line1.width = _content.width - Defines.GUI_SPACING * 8;

        // The help button exists for attempt counts up to 2 and is added to the display only when
        // its left edge clears the right edge of the play buttons, so the two don't overlap
        // horizontally; HandleAddedToStage still subscribes it either way.
        if (_dailyChallengeData.attempts <= 2)
        {
            _buttonHelp = new NMButton("Button_Help");
            // Right-aligns the button with line0 and rests it three units above the bottom of the
            // play-button spacer.
            _buttonHelp.x = line0.width * 0.5f - _buttonHelp.sprite.width * 0.5f;
            _buttonHelp.y = _playButtonsSpacer.y - _playButtonsSpacer.height * 0.5f + _buttonHelp.sprite.height * 0.5f + 3;
            _buttonHelp.SetColors(Defines.textColor, Defines.textColor);
            _buttonHelp.alpha = 0.2f;

            if (_buttonHelp.x - _buttonHelp.sprite.width * 0.5f > _playButtonsSpacer.width * 0.5f)
            {
                AddChild(_buttonHelp);
            }
        }
        
        // switch dependency
        buttonSwitch.SignalRelease += (FButton button) => 
        {
            // Toggles the static scope, rewrites the header, and reloads without forcing, so a
            // score set loaded less than a minute ago is reused rather than fetched again.
            if (_currentPlayerScope == LeaderboardPlayerScopes.Friends)
            {
                _currentPlayerScope = LeaderboardPlayerScopes.Global;
            }
            else
            {
                _currentPlayerScope = LeaderboardPlayerScopes.Friends;
            }

            // The header gets the record formatted in, as the constructor does.
            if (_currentPlayerScope == LeaderboardPlayerScopes.Friends)
            {
                _labelBestScoresHeader.text = string.Format(TextManager.GetInstance().GetText("BEST_SCORES_FRIENDS"), _dailyChallengeData.record);
            }
            else
            {
                _labelBestScoresHeader.text = string.Format(TextManager.GetInstance().GetText("BEST_SCORES_GLOBAL"), _dailyChallengeData.record);
            }

            // Relayout because the header text, and so its width, changed.
            _spacerBestScoresHeader.UpdatePositions();

            RefreshLeaderboard(false);
        };
    }

    /// <summary>
    /// Builds five date buttons, oldest first: for i from 0 to 4 the date is the current challenge
    /// date minus (4 - i) days, so i = 0 is four days back and i = 4 is the current challenge. Past
    /// days are enabled only when stored challenge data exists with a record above zero; the last
    /// button is always enabled and starts as the active one.
    /// </summary>
    void AddDailyButtonsBar()
    {
        FSpacer buttonBarSpacer = new FSpacer(FSpacerType.Horizontal);
        buttonBarSpacer.spacing = Defines.GUI_SPACING;

        _pointer = new FSprite("Pointer");
        buttonBarSpacer.AddStaticChild(_pointer);

        int days = 5;

        for (int i = 0; i < days; ++i)
        {
            DateTime date = Core.currentDailyChallange.date;
            date = date.AddDays(-((days - 1) - i));

            ButtonDate buttonDate = new ButtonDate("Button_Daily", "Button_Daily_Off", true);
            buttonDate.date = date;
            buttonDate.challengeData = DailyChallangeMananger.instance.GetChallengeDataForDate(date);
			buttonDate.SetDay(date.Day);

            if (i < days - 1)
            {
                if (buttonDate.challengeData == null)
                {
                    buttonDate.SetEnabled(false);
                }
                else
                {
                    buttonDate.SetEnabled(buttonDate.challengeData.record > 0);
                }
            }
            else
            {
                buttonDate.SetEnabled(true);
            }

            buttonDate.SignalRelease += HandleDateButtonReleased;

            _dateButtons.Add(buttonDate);
            buttonBarSpacer.AddChild(buttonDate);
        }

        _activeDateButton = _dateButtons[_dateButtons.Count - 1];

        buttonBarSpacer.UpdatePositions();

        // Set after UpdatePositions so the button's x is its laid-out position.
        _pointer.x = _activeDateButton.x;

        _content.AddChild(buttonBarSpacer);
    }

    /// <summary>
    /// Adds one leaderboard row: a background bar, the rank at the left edge, the score
    /// right-aligned and the name just after the rank, each label stored in a list indexed by row.
    /// Row width is the screen width minus twelve spacings, capped at 300.
    /// </summary>
    void AddScoreLine(FSpacer spacer, int nr, string name, int score, bool addBackground)
    {
        FSpacer lineSpacer = new FSpacer(FSpacerType.Horizontal);

        NMLabel numberLabel = new NMLabel(Defines.font, string.Empty + nr + ".", Defines.textFontSizeSmall);
        numberLabel.color = Defines.textColor;

        FSliceSprite line = new FSliceSprite("Bar", 10, 10, 10, 10, 10, 10);
        line.alpha = addBackground ? 0.2f : 0f;
        line.width = Futile.screen.width - Defines.GUI_SPACING * 12;

        if (line.width > 300)
        {
            line.width = 300;
        }

        line.height = numberLabel.height + Defines.GUI_SPACING * 2;
        lineSpacer.AddChild(line);
        lineSpacer.UpdatePositions();
        leaderboardWidth = lineSpacer.width;

        // Labels are positioned by their centers, hence the half widths; this puts the rank one
        // spacing inside the bar's left edge.
        numberLabel.x = (-line.width * 0.5f + numberLabel.width * 0.5f) + Defines.GUI_SPACING * 1;
        lineSpacer.AddStaticChild(numberLabel);
        _numberLabels.Add(numberLabel);

        NMLabel scoreLabel = new NMLabel(Defines.font, string.Empty + NMUtils.GetFormattedValue(score), Defines.textFontSizeSmall);
        scoreLabel.color = Defines.textColor;

        scoreLabel.x = line.width * 0.5f - scoreLabel.width * 0.5f - Defines.GUI_SPACING * 1;
        lineSpacer.AddStaticChild(scoreLabel);
        _scoreLabels.Add(scoreLabel);

        NMLabel nameLabel = new NMLabel(Defines.font, name + string.Empty, Defines.textFontSizeSmall);
        nameLabel.color = Defines.textColor;

        // The name starts one spacing after the rank label's right edge; ListScores repeats this
        // formula whenever the text changes.
        nameLabel.x = numberLabel.x + numberLabel.width * 0.5f + nameLabel.width * 0.5f + Defines.GUI_SPACING;
        lineSpacer.AddStaticChild(nameLabel);
        _nameLabels.Add(nameLabel);

        spacer.AddChild(lineSpacer);

        // The spinner and the error label are created once, when the third row is built.
        if (nr == 3)
        {
            _progressIndicator = new FSprite("Progress");
            _progressIndicator.color = Color.black;
            _progressIndicator.alpha = 0.5f;
            spacer.AddStaticChild(_progressIndicator);

            _labelError = new NMLabel(Defines.font, TextManager.GetInstance().GetText("CANT_LOAD_SCORES"), Defines.textFontSizeSmall);
            _labelError.FitToWidth(150);
            _labelError.color = Defines.textColor;
            _labelError.isVisible = false;
            _labelError.lineSpacing = Defines.lineSpacing;

            spacer.AddStaticChild(_labelError);
        }
    }

    /// <summary>
    /// Chooses the buttons from the attempt count: 0 gives Play; 1 gives Play with the remove-ads
    /// flag, otherwise a diamond retry at the first-retry cost plus a video retry when an ad is
    /// ready; 2 gives a diamond retry whose cost depends on the same flag; any other count shows
    /// the max-tries message instead of a button.
    /// </summary>
    void CreatePlayButtons()
    {
        _playButtonsSpacer = new FSpacer(FSpacerType.Vertical);
        _playButtonsSpacer.spacing = Defines.GUI_SPACING * 2;

        if (_dailyChallengeData.attempts == 0)
        {
            _buttonPlay = CreateButton(TextManager.GetInstance().GetText("PLAY"));
            _playButtonsSpacer.AddChild(_buttonPlay);
        }
        else if (_dailyChallengeData.attempts == 1)
        {
            if (PlayerPrefs.GetInt("HasMadeRemoveAdsPurchase") == 1)
            {
                _buttonPlay = CreateButton(TextManager.GetInstance().GetText("PLAY"));
                _playButtonsSpacer.AddChild(_buttonPlay);
            }
            else
            {
                _buttonPlayDiamonds = CreateButtonWithBadge("x" + Defines.DIAMONDS_COST_FIRST_RETRY + " " + TextManager.GetInstance().GetText("RETRY"), "Diamond_Small");
                _playButtonsSpacer.AddChild(_buttonPlayDiamonds);
            
                if (AdsManager.instance.DailyRetryAdAvailable())
                {
                    _buttonPlayVideo = CreateButtonWithBadge(TextManager.GetInstance().GetText("RETRY"), "Watch", 10f);
                    _playButtonsSpacer.AddChild(_buttonPlayVideo);
                }
            }
        }
        else if (_dailyChallengeData.attempts == 2)
        {
            int costs;

            if (PlayerPrefs.GetInt("HasMadeRemoveAdsPurchase") == 1)
            {
                costs = Defines.DIAMONDS_COST_SECOND_RETRY_NO_ADS;
            }
            else
            {
                costs = Defines.DIAMONDS_COST_SECOND_RETRY;
            }

            _buttonPlayDiamonds = CreateButtonWithBadge("x" + costs + " " + TextManager.GetInstance().GetText("RETRY"), "Diamond_Small");
            _playButtonsSpacer.AddChild(_buttonPlayDiamonds);
        }
        else
        {
            _messageLabel = CreateLabel(TextManager.GetInstance().GetText("MAX_TRIES_REACHED"), Defines.textFontSizeSmall);
            _messageLabel.lineSpacing = Defines.lineSpacing;
            _messageLabel.FitToWidth(Futile.screen.width - Defines.GUI_SPACING * 8);
            _playButtonsSpacer.AddChild(_messageLabel);
        }
        
        _playButtonsSpacer.UpdatePositions();
        _content.AddChild(_playButtonsSpacer);
    }
    
    /// <summary>
    /// Buttons are created conditionally, so each is null-checked; these subscriptions match the
    /// removals in HandleRemovedFromStage.
    /// </summary>
    public override void HandleAddedToStage()
    {
        if (_buttonClose != null)
        {
            _buttonClose.SignalRelease += HandleButtonRelease;
        }

        if (_buttonPlay != null)
        {
            _buttonPlay.SignalRelease += HandleButtonRelease;
        }

        if (_buttonPlayVideo != null)
        {
            _buttonPlayVideo.SignalRelease += HandleButtonRelease;
        }

        if (_buttonPlayDiamonds != null)
        {
            _buttonPlayDiamonds.SignalRelease += HandleButtonRelease;
        }

        if (_buttonHelp != null)
        {
            _buttonHelp.SignalRelease += HandleButtonRelease;
        }

        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
        if (_buttonClose != null)
        {
            _buttonClose.SignalRelease -= HandleButtonRelease;
        }

        if (_buttonPlay != null)
        {
            _buttonPlay.SignalRelease -= HandleButtonRelease;
        }

        if (_buttonPlayVideo != null)
        {
            _buttonPlayVideo.SignalRelease -= HandleButtonRelease;
        }

        if (_buttonPlayDiamonds != null)
        {
            _buttonPlayDiamonds.SignalRelease -= HandleButtonRelease;
        }

        if (_buttonHelp != null)
        {
            _buttonHelp.SignalRelease -= HandleButtonRelease;
        }

        base.HandleRemovedFromStage();
    }

    /// <summary>
    /// Starts a slide from the pointer's current x; Update advances it each frame.
    /// </summary>
    void MovePointerToX(float newX)
    {
        _pointerMoving = true;
        _pointerStartX = _pointer.x;
        _pointerEndX = newX;
        _pointerProgress = 0.0f;
    }
    
    void HandleButtonRelease(FButton button)
    {
        if (button == _buttonClose)
        {
            _lastPressedButtonData = button.data;
            Hide(DialogAnimations.SlideUp);
        }
        else if (button == _buttonPlay)
        {
            startGame = true;
            _lastPressedButtonData = button.data;

            // update streak
            if (_dailyChallengeData.attempts == 0)
            {
                // On the first play of the day the streak grows only if the challenge for the day
                // before this challenge's date was attempted at least once.
                DailyChallengeData yesterdaysChallengeData = DailyChallangeMananger.instance.GetChallengeDataForDate(_dailyChallengeData.date.Date.AddDays(-1));

                if (yesterdaysChallengeData != null && yesterdaysChallengeData.attempts > 0)
                {
                    // increase the streak
                    DailyChallangeMananger.instance.dailyChallengesStreak++;
                    DailyChallangeMananger.instance.Save();
                }
            }

            // streak record
            if (DailyChallangeMananger.instance.dailyChallengesStreak > DailyChallangeMananger.instance.dailyChallengesStreakRecord)
            {
                // Recorded whenever the current streak exceeds the stored best, whether or not it
                // grew just now.
                DailyChallangeMananger.instance.dailyChallengesStreakRecord = DailyChallangeMananger.instance.dailyChallengesStreak;
                DailyChallangeMananger.instance.Save();
            }

            Hide(DialogAnimations.SlideUp);
        }
        else if (button == _buttonPlayDiamonds)
        {
            // The cost matches the label CreatePlayButtons showed: the first-retry price at one
            // attempt, and at two or more the second-retry price, with or without the remove-ads
            // flag.
            int diamonds = Defines.DIAMONDS_COST_FIRST_RETRY;

            if (_dailyChallengeData.attempts > 1)
            {
                if (PlayerPrefs.GetInt("HasMadeRemoveAdsPurchase") == 1)
                {
                    diamonds = Defines.DIAMONDS_COST_SECOND_RETRY_NO_ADS;
                }
                else
                {
                    diamonds = Defines.DIAMONDS_COST_SECOND_RETRY;
                }
            }

            // With too few diamonds nothing is deducted and this dialog stays open; a notice
            // dialog goes on the GUI stage and removes itself when closed.
            if (diamonds > Stats.instance.diamondsBalance)
            {
                DialogYesNo dialog = new DialogYesNo(TextManager.GetInstance().GetText("DIAMONDS"), TextManager.GetInstance().GetText("DIAMONDS_TEXT_RETRY"), TextManager.GetInstance().GetText("OK"));
                dialog.Show(DialogAnimations.SlideDown);
                MmmFingers2Main.stageGui.AddChild(dialog);
                dialog.DialogClosed += (Dialog d) => 
                {
                    d.RemoveFromContainer();
                };
            }
            else
            {
                Stats.instance.diamondsBalance -= diamonds;
                startGame = true;
                _lastPressedButtonData = button.data;

                Hide(DialogAnimations.SlideUp);
            }
        }
        else if (button == _buttonPlayVideo)
        {
            // The game starts only once the ad reports success through AdSucces; with no ad ready
            // the player gets a message and the watch-video extra button is removed from the menu.
            if (AdsManager.instance.DailyRetryAdAvailable())
            {
                AdsManager.instance.ShowIncentivizedAd();
            }
            else
            {
                MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("TWEET_FAILED_HEADER"), string.Empty, "Cancel");
                Menu.instance.RemoveExtraButton(ButtonExtraTypes.WatchVideo);
            }
        }
        else if (button == _buttonHelp)
        {
            // Rules shown without the don't-show-again checkbox, as a child of this dialog.
            Dialog dailyRules = new DialogDailyRules(false);
            dailyRules.Show(DialogAnimations.SlideDown);
            dailyRules.DialogClosed += delegate(Dialog dialog)
            {
                dialog.RemoveFromContainer();
            };
            AddChild(dailyRules);
        }
    }

	/// <summary>
	/// Taps while the pointer is still sliding, or on the already active date, are ignored.
	/// Otherwise this moves the pointer, shows the stored record for that date (a dash when there
	/// is none or it is zero), shows the play buttons only for today's local date, and reloads the
	/// rows.
	/// </summary>
	void HandleDateButtonReleased(FButton button)
	{
        if (_pointerMoving)
        {
            return;
        }
        
        if (_activeDateButton == button)
        {
            return;
        }
        
		_activeDateButton = button as ButtonDate;
        MovePointerToX(_activeDateButton.x);

        DailyChallengeData challangeData = DailyChallangeMananger.instance.GetChallengeDataForDate(_activeDateButton.date);

        if (challangeData != null && challangeData.record > 0)
        {
            int score = challangeData.record;
            _labelScore.text = string.Format(TextManager.GetInstance().GetText("YOUR_SCORE"), score);
        }
        else
        {
            _labelScore.text = string.Format(TextManager.GetInstance().GetText("YOUR_SCORE"), "-");
        }

        // Compared by calendar day against UnbiasedTime's local now, so any past date slides the
        // play buttons off screen.
        if (_activeDateButton.date.Date == UnbiasedTime.Instance.NowLocal().Date)
        {
            _buttonsProgressDest = 1.0f;
        }
        else
        {
            _buttonsProgressDest = 0.0f;
        }

        RefreshLeaderboard(false);
	}

    /// <summary>
    /// Runs once the rewarded ad completes: requests the next ad and starts the game with the video
    /// button's data, so _buttonPlayVideo must exist, which holds only at one attempt without the
    /// remove-ads flag and with an ad available when the dialog was built.
    /// </summary>
    public void AdSucces()
    {
        AdsManager.instance.FetchIncentivizedAd();
        startGame = true;
        _lastPressedButtonData = _buttonPlayVideo.data;
        Hide(DialogAnimations.SlideUp);
    }

    public void AdFailed()
    {
    }

    /// <summary>
    /// Fills at most five rows from the list for the current scope; with three scores, rows 4 and 5
    /// keep the blank text RefreshLeaderboard set. Labels are repositioned after each text change
    /// because they are placed by center, and then the spinner is hidden.
    /// </summary>
    void ListScores(ScoreSet scoreSet)
    {
        List<Score> scores;

        if (_currentPlayerScope == LeaderboardPlayerScopes.Global)
        {
            scores = scoreSet.globalScores;
        }
        else
        {
            scores = scoreSet.friendScores;
        }

        int rowCount = Mathf.Min(5, scores.Count);

        for (int i = 0; i < rowCount; ++i)
        {
            _nameLabels[i].text = scores[i].alias;
            // Truncated before positioning, since the name's x depends on its final width.
            _nameLabels[i].TruncateToWidth(160);

            _scoreLabels[i].text = NMUtils.GetFormattedValue((int)scores[i].score);
            _scoreLabels[i].x = leaderboardWidth * 0.5f - _scoreLabels[i].width * 0.5f - Defines.GUI_SPACING * 1;

            _nameLabels[i].x = _numberLabels[i].x + _numberLabels[i].width * 0.5f + _nameLabels[i].width * 0.5f + Defines.GUI_SPACING;
        }

        _progressIndicator.isVisible = false;
    }

    /// <summary>
    /// Replaces the spinner with the can't-load message; the rows stay blank.
    /// </summary>
    void ListError()
    {
        _progressIndicator.isVisible = false;
        _labelError.isVisible = true;
    }

    /// <summary>
    /// Blanks every row, shows the spinner, then uses the cached score set for the selected date if
    /// it was loaded within the last 10 seconds; otherwise it enters Delay so Update loads it,
    /// keeping force for Update's reuse check. Example: a set loaded 30 seconds ago fails the
    /// 10-second check here, then after the delay passes Needs_Refresh's 60-second check and is
    /// listed without loading, unless force is set.
    /// </summary>
    void RefreshLeaderboard(bool force)
    {
        _forceLeaderboardLoad = force;
        _progressIndicator.isVisible = true;
        _labelError.isVisible = false;

        foreach (NMLabel label in _nameLabels)
        {
            label.text = " ";
        }

        foreach (NMLabel label in _scoreLabels)
        {
            label.text = " ";
        }

        Leaderboards leaderboard = Core.FindLeaderboardForDate(_activeDateButton.date);
        ScoreSet scoreSet = ScoresAndAchievementsManager.instance.GetScoreSet(leaderboard);

        if (scoreSet != null)
        {
            if (Time.time - scoreSet.lastScoreLoadTime < 10f)
            {
                ListScores(scoreSet);
                _loadState = DailyChallengeLoadStates.Idle;
            }
            else
            {
                _loadState = DailyChallengeLoadStates.Delay;
                _loadProgress = 0.0f;
            }
        }
        else
        {
            // With no score set for this leaderboard nothing is loaded and the spinner stays
            // visible.
            _loadState = DailyChallengeLoadStates.Idle;
        }
    }
    
    /// <summary>
    /// Shows the rules dialog with its checkbox unless the caller disallowed it or the player opted
    /// out, then checks the 7-day-streak gift before the base handling.
    /// </summary>
    public override void Opened()
    {
        if (_rulesDialogAllowed && !Settings.instance.dontShowDailyChallengeRules)
        {
            Dialog dailyRules = new DialogDailyRules(true);
            dailyRules.Show(DialogAnimations.SlideDown);
            AddChild(dailyRules);
            dailyRules.DialogClosed += delegate(Dialog dialog)
            {
                dialog.RemoveFromContainer();
            };
        }

        LocalAchievements.instance.CheckForFreeGiftForAchievement(Achievements.MmmFingers2_7_day_streak, "FREE_TRAIL_7_DAY_STREAK");

        base.Opened();
    }

    /// <summary>
    /// Runs every frame: advances the load state machine, then the pointer slide, the play-button
    /// slide and the spinner rotation.
    /// </summary>
    void Update()
    {
        switch (_loadState)
        {
            case DailyChallengeLoadStates.Idle:
                break;
            case DailyChallengeLoadStates.Delay:
                // Core.time is accumulated against _delayNeeded; only the first delay waits the
                // full 2 units, because it is zeroed afterwards.
                _loadProgress += Core.time;

                if (_loadProgress >= _delayNeeded)
                {
                    _delayNeeded = 0f;
                    _loadState = DailyChallengeLoadStates.Needs_Refresh;
                }
                break;
            case DailyChallengeLoadStates.Needs_Refresh:
                // Waits until scoreLoadState, a single value on the shared manager instance, shows
                // no load in progress.
                if (ScoresAndAchievementsManager.instance.scoreLoadState == ScoreLoadStates.Idle || ScoresAndAchievementsManager.instance.scoreLoadState == ScoreLoadStates.Error || ScoresAndAchievementsManager.instance.scoreLoadState == ScoreLoadStates.Done)
                {
					Leaderboards leaderboard = Core.FindLeaderboardForDate(_activeDateButton.date);
					ScoreSet scoreSet = ScoresAndAchievementsManager.instance.GetScoreSet(leaderboard);
                    
                    // Unforced refreshes reuse a set loaded in the last 60 seconds; otherwise
                    // today's challenge loads the Today time scope and older dates AllTime.
                    float refreshDelay = 60f;
					if ((Time.time - scoreSet.lastScoreLoadTime) < refreshDelay && !_forceLeaderboardLoad)
					{
						ListScores(scoreSet);
                        _loadState = DailyChallengeLoadStates.Idle;
                        _forceLeaderboardLoad = false;
					}
					else
					{
						LeaderboardTimeScopes timeScope = DailyChallangeMananger.instance.IsTodaysChallenge(_activeDateButton.challengeData) ? LeaderboardTimeScopes.Today : LeaderboardTimeScopes.AllTime;
                        ScoresAndAchievementsManager.instance.LoadScores(leaderboard, timeScope, _forceLeaderboardLoad);
						_loadState = DailyChallengeLoadStates.Loading;
                    }
                }
                break;
            case DailyChallengeLoadStates.Loading:
                if (ScoresAndAchievementsManager.instance.scoreLoadState == ScoreLoadStates.Done)
                {
					Leaderboards leaderboard = Core.FindLeaderboardForDate(_activeDateButton.date);
					ScoreSet scoreSet = ScoresAndAchievementsManager.instance.GetScoreSet(leaderboard);

					// After Done, the set must carry a load time within the last 10 seconds to be
					// listed; otherwise the request is reissued and the state stays Loading.
					if ((Time.time - scoreSet.lastScoreLoadTime) < 10f)
					{
						ListScores(scoreSet);
                        _loadState = DailyChallengeLoadStates.Idle;
                        _forceLeaderboardLoad = false;
					}
					else
					{
						// reload
						leaderboard = Core.FindLeaderboardForDate(_activeDateButton.date);
						LeaderboardTimeScopes timeScope = DailyChallangeMananger.instance.IsTodaysChallenge(_activeDateButton.challengeData) ? LeaderboardTimeScopes.Today : LeaderboardTimeScopes.AllTime;
						ScoresAndAchievementsManager.instance.LoadScores(leaderboard, timeScope, _forceLeaderboardLoad);
					}
                }
                else if (ScoresAndAchievementsManager.instance.scoreLoadState != ScoreLoadStates.Done)
                {
                    // manual update call, since the GooglePlayGameServices has problems with callbacks
                    ((ScoresAndAchievementsManagerGooglePlay)ScoresAndAchievementsManager.instance).CheckForFinished();
                }

                // An error seen after either branch above ends the load and shows the error label.
                if (ScoresAndAchievementsManager.instance.scoreLoadState == ScoreLoadStates.Error)
                {
                    ListError();
                    _loadState = DailyChallengeLoadStates.Idle;
                }
                break;
        }

        if (_pointerMoving)
        {
            // Advances at five times Core.time, so the slide completes after 0.2 units of
            // accumulated time, and then the pointer snaps exactly to the target.
            _pointerProgress += Core.time * 5f;
            _pointer.x = NMMath.Lerp_clamp_ease(_pointerStartX, _pointerEndX, _pointerProgress, EaseMethods.easeMethodOutBack);

            if (_pointerProgress >= 1.0f)
            {
                _pointer.x = _pointerEndX;
                _pointerMoving = false;
            }
        }

        if (_buttonsProgress != _buttonsProgressDest)
        {
            // Eases progress toward its destination at rate 3 * Core.time and maps it to a y
            // between the hidden and shown positions.
            _buttonsProgress = NMMath.Merge(_buttonsProgress, _buttonsProgressDest, 3 * Core.time);
            _playButtonsSpacer.y = NMMath.Lerp_clamp_ease(_buttonsHiddenY, _buttonsPlayY, _buttonsProgress, EaseMethods.easeMethodOutBack);
        }

        // The spinner keeps turning by 100 per unit of Core.time, visible or not.
        _progressIndicatorProgress += Core.time * 100;
        _progressIndicator.rotation = _progressIndicatorProgress;
    }
}
