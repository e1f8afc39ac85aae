/*
 * Runs the single menu overlay: a button bar that slides in from the left edge of the screen, a
 * column of extra reward buttons, and a "touch and hold" label. Open and Close (when not instant)
 * only set menuState and reset _progress. The Update callback registered with ListenForUpdate then
 * moves the bar each frame, and once closing finishes it drops every extra button. Presses on the
 * bar's buttons and on the extra buttons are passed on through the public events. Every frame the
 * label and the button column take their y from Monster.instance, so they follow the jaws.
 * PrepSharing and EndSharing hide and restore these parts around a share, and EndSharing also
 * settles the share reward.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public enum MenuStates
{
    Closed,
    Opening,
    Open,
    Closing
}

public class Menu : FContainer
{
    public delegate void MenuEventHandler();
    public event MenuEventHandler TrailsPressed;
    public event MenuEventHandler StatsPressed;
    public event MenuEventHandler ZalmevelPressed;
    public delegate void MenuEventHandlerWithTime(float downTime);
    public event MenuEventHandlerWithTime SettingsPressed;
    public delegate void MenuButtonExtraEventHandler(ButtonExtra buttonExtra);
    public event MenuButtonExtraEventHandler ButtonExtraPressed;
    public event MenuEventHandler DailyPressed;
    public event MenuEventHandler ChallengesPressed;

    /// <summary>
    /// Built lazily by the instance property; the constructor is private, so there is one menu.
    /// </summary>
    static private Menu _instance;
    private ButtonBar _buttonBar;
    private float _buttonsOpenX;
    private float _buttonsCloseX;
    /// <summary>
    /// Extra buttons that are live and subscribed. A removed button can still sit in
    /// _extraButtonSpacer while it shrinks, until the spacer's children are cleared.
    /// </summary>
    private List<ButtonExtra> _activeExtraButtons = new List<ButtonExtra>();
    private FSpacer _extraButtonSpacer;
    private NMLabel _labelTap;

    public MenuStates menuState;
    private float _progress;
    private float _rotationProgress;

    /// <summary>
    /// Counts down while the menu is Open so the daily button is refreshed about once a second, not
    /// every frame.
    /// </summary>
    private float _challengeButtonTimer;

    private Menu()
    {  
        _buttonBar = new ButtonBar();
        _buttonBar.x = (_buttonBar.width * 0.5f) + Defines.GUI_SPACING;
        _buttonBar.y = (Futile.screen.halfHeight) - (_buttonBar.width * 0.5f);
        AddChild(_buttonBar);
        // Open puts the bar's left edge on the screen's left edge; closed leaves a quarter of its
        // width of gap past that edge. For a 640 wide screen and a 100 wide bar: open x -270,
        // closed x -395.
        _buttonsOpenX = -Futile.screen.halfWidth + (_buttonBar.width * 0.5f);
        _buttonsCloseX = -Futile.screen.halfWidth - (_buttonBar.width * 0.75f);

        _labelTap = new NMLabel(Defines.font, string.Empty, Defines.textFontSize);
        _labelTap.shouldDestroyOnRemoveFromStage = false;
        _labelTap.color = Defines.messageColor;
        _labelTap.y = Monster.instance.tapToContinueY;
        _labelTap.isVisible = false;
        AddChild(_labelTap);

        // The settings button is cast to FButtonScale so its downTime, how long it was held, goes
        // out with the event.
        _buttonBar.buttonSettings.SignalRelease += delegate(FButton button) { if (SettingsPressed != null) SettingsPressed((button as FButtonScale).downTime); };
        _buttonBar.buttonStats.SignalRelease += delegate(FButton button) { if (StatsPressed != null) StatsPressed(); };
        _buttonBar.buttonTrails.SignalRelease += delegate(FButton button) { if (TrailsPressed != null) TrailsPressed(); };
        _buttonBar.buttonZalmevel.SignalRelease += delegate(FButton button) { if (ZalmevelPressed != null) ZalmevelPressed(); };
        _buttonBar.buttonDaily.SignalRelease += delegate(FButton button) { if (DailyPressed != null) DailyPressed(); };
        _buttonBar.buttonChallenges.SignalRelease += delegate(FButton button) { if (ChallengesPressed != null) ChallengesPressed(); };

        _extraButtonSpacer = new FSpacer(FSpacerType.Vertical, false);
        _extraButtonSpacer.spacing = Defines.GUI_SPACING;
        AddChild(_extraButtonSpacer);

        UpdateButtons();


        // Starts the menu Closed, with the bar at its off-screen x and no extra buttons. This
        // overrides the x set above.
        Close(true);

        ListenForUpdate(Update);

        // Sets the label text and scale before the first Open shows it.
        RefreshLanguage();
    }

    /// <summary>
    /// Drops all extra buttons at once, with no shrink tween and no unsubscribing.
    /// </summary>
    public void Reset()
    {
        _extraButtonSpacer.RemoveAllChildren();
        _activeExtraButtons.Clear();
    }

    public int extraButtonCount
    {
        get
        {
            return _activeExtraButtons.Count;
        }
    }

    public void ShowDialyMessage(string message, float delay, float showTime)
    {
        _buttonBar.buttonDaily.ShowMessage(message, delay, showTime);
    }

    /// <summary>
    /// Linear scan; true if any live button has that type, even when several share it.
    /// </summary>
    public bool HasExtraButton(ButtonExtraTypes buttonExtraType)
    {
        foreach (var buttonExtra in _activeExtraButtons)
        {
            if (buttonExtra.buttonExtraType == buttonExtraType)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Appends to both the spacer and the live list, so the newest button comes last in the column
    /// and in the Open stagger. Duplicates of a type are allowed.
    /// </summary>
    public void AddExtraButton(ButtonExtraTypes buttonExtraType, int amount = 0)
    {
        ButtonExtra buttonExtra = new ButtonExtra(buttonExtraType, amount);
        _extraButtonSpacer.AddChild(buttonExtra);
        _activeExtraButtons.Add(buttonExtra);
        buttonExtra.ButtonExtraPressed += HandleButtonExtraPressed;
    }

    /// <summary>
    /// Only the first button of that type is removed. The break is needed because removing from the
    /// list inside foreach would make the next iteration throw. The button shrinks to zero height
    /// over 0.1 s but stays in the spacer.
    /// </summary>
    public void RemoveExtraButton(ButtonExtraTypes buttonExtraType)
    {
        foreach (var buttonExtra in _activeExtraButtons)
        {
            if (buttonExtra.buttonExtraType == buttonExtraType)
            {
                buttonExtra.ButtonExtraPressed -= HandleButtonExtraPressed;
                Go.to(buttonExtra, 0.1f, new TweenConfig().floatProp("scaleY", 0.0f));
                _activeExtraButtons.Remove(buttonExtra);
                break;
            }
        }
    }

    /// <summary>
    /// Puts a new button where the old one was, using AddStaticChild and the old x and y, then
    /// shrinks the old one away as RemoveExtraButton does. If no button has the old type, nothing
    /// is added. The new button is added to the list before the break, so the loop never steps on
    /// after the list changes.
    /// </summary>
    public void ReplaceExtraButton(ButtonExtraTypes buttonExtraTypeToReplace, ButtonExtraTypes newExtraButtonType, int amount = 0)
    {
        foreach (var buttonExtra in _activeExtraButtons)
        {
            if (buttonExtra.buttonExtraType == buttonExtraTypeToReplace)
            {
                ButtonExtra newButtonExtra = new ButtonExtra(newExtraButtonType, amount);
                newButtonExtra.x = buttonExtra.x;
                newButtonExtra.y = buttonExtra.y;
                _extraButtonSpacer.AddStaticChild(newButtonExtra);
                _activeExtraButtons.Add(newButtonExtra);
                newButtonExtra.Open(false, 0.25f);

                buttonExtra.ButtonExtraPressed -= HandleButtonExtraPressed;
                Go.to(buttonExtra, 0.1f, new TweenConfig().floatProp("scaleY", 0.0f));
                _activeExtraButtons.Remove(buttonExtra);
                break;
            }
        }
    }

    private void HandleButtonExtraPressed(ButtonExtra be)
    {
        if (ButtonExtraPressed != null)
        {
            ButtonExtraPressed(be);
        }
    }

    /// <summary>
    /// Needs at least one live extra button, because every diamond is placed behind
    /// _activeExtraButtons[0]. The first 15 take angles in [0, PI), so their vertical speed is
    /// positive. The rest may go in any direction. Vertical speed is scaled by 1.25.
    /// </summary>
    private void SpawnDiamonds(float xPos, float yPos, int amount)
    {
        for (int i = 0; i < amount; ++i)
        {
            var newDiamond = new GravitySprite("Diamond");
            newDiamond.scale = 0.5f;
            newDiamond.x = xPos + NMRandom.Range(-50, 50);
            newDiamond.y = yPos;
            float moveAngle = NMRandom.Float(Mathf.PI * 2.0f);
            if (i < 15) // always spawn some diamonds in one direction
            {
                moveAngle = NMRandom.Float(Mathf.PI);
            }
            float moveSpeed = NMRandom.Range(100, 400);
            newDiamond.Move(Mathf.Cos(moveAngle) * moveSpeed, Mathf.Sin(moveAngle) * moveSpeed * 1.25f, NMRandom.Range(-100, 100), NMRandom.Range(0.0f, 0.1f));
            _extraButtonSpacer.AddChild(newDiamond);
            newDiamond.MoveBehindOtherNode(_activeExtraButtons[0]);
        }
    }    

    /// <summary>
    /// Hides the extra buttons and slides the bar from its open x to its closed x over 0.5 s. It
    /// jumps to the open x first, so the tween always has the same path.
    /// </summary>
    public void PrepSharing()
    {
        foreach (var button in _activeExtraButtons)
        {
            button.Close(false, 0.0f);
        }

        _buttonBar.onlineButtonsTray.Close();
        _buttonBar.buttonDaily.HideMessage();

        _buttonBar.x = _buttonsOpenX;
        Go.to(_buttonBar, 0.5f, new TweenConfig().floatProp("x", _buttonsCloseX).setEaseType(EaseType.BackIn));
        _labelTap.isVisible = false;
    }

    public void EndSharing()
    {
        // Check result
        if (HasExtraButton(ButtonExtraTypes.ShareWithReward))
        {
            if (SocialManager.instance.shareResult == ShareResult.Succes)
            {
                ReplaceExtraButton(ButtonExtraTypes.ShareWithReward, ButtonExtraTypes.VideoReward, Defines.DIAMONDS_PER_SHARE);
                GiveVideoGift(Defines.DIAMONDS_PER_SHARE);
            }
            else
            {
                RemoveExtraButton(ButtonExtraTypes.ShareWithReward);
            }
        }

        // Reopens buttons 0.25 s apart from 0, then brings the bar back after the last one. With
        // two buttons they open at 0 and 0.25, and the bar starts at 0.5.
        float openTime = 0.0f;
        foreach (var button in _activeExtraButtons)
        {
            button.Open(false, openTime);
            openTime += 0.25f;
        }

        _buttonBar.x = _buttonsCloseX;
        Go.to(_buttonBar, 0.5f, new TweenConfig().setDelay(openTime).floatProp("x", _buttonsOpenX).setEaseType(EaseType.BackIn));
        openTime += 0.25f;
        _labelTap.isVisible = true;
        openTime += 0.25f;
    }

    /// <summary>
    /// Clears all extra buttons with the shrink tween and reapplies the localized label. It then
    /// scales the label down to fit the screen width minus a margin on each side.
    /// </summary>
    public void RefreshLanguage()
    {
        ScoreBoard.instance.Hide();
        Monster.instance.PrepSharing();

        foreach (var buttonExtra in _activeExtraButtons)
        {
            buttonExtra.ButtonExtraPressed -= HandleButtonExtraPressed;
            Go.to(buttonExtra, 0.1f, new TweenConfig().floatProp("scaleY", 0.0f));
        }
        _activeExtraButtons.Clear();

        _labelTap.text = TextManager.GetInstance().GetText("TOUCH_AND_HOLD_TO_PLAY");
        Effects.ScaleToFitWidth(_labelTap, Futile.screen.width - (Defines.GUI_SPACING * 2.0f));
    }

    public void ShowLogo()
    {
        ScoreBoard.instance.Hide();
        Monster.instance.ShowLogo();
    }

    /// <summary>
    /// Uses the position of the last VideoReward button, or (0, 0) if there is none. The balance is
    /// added and saved before the diamonds fly, so the reward does not depend on the effect.
    /// </summary>
    public void GiveVideoGift(int amount)
    {
        float xPos = 0.0f;
        float yPos = 0.0f;
        foreach (var be in _activeExtraButtons)
        {
            if (be.buttonExtraType == ButtonExtraTypes.VideoReward)
            {
                xPos = be.x;
                yPos = be.y;
            }
        }
        Stats.instance.diamondsBalance += amount;
        Stats.instance.Save();
        SpawnDiamonds(xPos, yPos, amount);
    }

    public void UpdateDailyChallengeButton()
    {
        // Only acts when there is data for today. The button stays enabled while attempts is below
        // 3. It shines only after 3 or more games played and before today's first attempt.
        DailyChallengeData data = DailyChallangeMananger.instance.GetTodaysChallengeData();
        if (data != null)
        {
            _buttonBar.buttonDaily.SetDay(data.date.Day);
            _buttonBar.buttonDaily.SetEnabled(data.attempts < 3);
            _buttonBar.buttonDaily.SetDoShine(Stats.instance.gamesPlayed >= 3 && data.attempts == 0);
        }
    }

    public void UpdateChallengeButton()
    {
        // Shine turns on when nothing is cleared after 5 or more games. It is never turned off
        // here; StopShines does that.
        int completed = ChallengesData.instance.CalculateClearPercentage();
        _buttonBar.labelChallengeProgress.text = completed + "%";
        if (ChallengesData.instance.CalculateClearPercentage() <= 0 && Stats.instance.gamesPlayed >= 5)
        {
            _buttonBar.buttonChallenges.SetDoShine(true);
        }
    }

    public void UpdateButtons()
    {
        UpdateDailyChallengeButton();
        UpdateChallengeButton();
    }

    public void StopShines()
    {
        _buttonBar.buttonDaily.SetDoShine(false);
        _buttonBar.buttonChallenges.SetDoShine(false);
    }

    public void Open(bool instant = false)
    {
        Debug.Log("[Menu] Open");

        // The bar's own Close runs on open as well as on close.
        _buttonBar.Close();

        // The column is laid out again and given a small random tilt between -3 and 3 only when
        // there are buttons to show.
        if (_activeExtraButtons.Count > 0)
        {
            _extraButtonSpacer.UpdatePositions();
            _extraButtonSpacer.y = Monster.instance.extraButtonY;
            _extraButtonSpacer.rotation = NMRandom.Range(-3, 3);
        }
        _buttonBar.MoveToFront();
        _labelTap.isVisible = true;

        if (instant)
        {
            _buttonBar.x = _buttonsOpenX;
            menuState = MenuStates.Open;
        }
        else
        {
            // Extra buttons pop in 0.75 s, 1.0 s, 1.25 s and so on after opening starts, while the
            // bar slides in over half a second.
            float openTime = 0.75f;
            foreach (var button in _activeExtraButtons)
            {
                button.Open(false, openTime);
                openTime += 0.25f;
            }
            _progress = 0.0f;
            menuState = MenuStates.Opening;
        }
    }

    public void Close(bool instant = false)
    {
        Debug.Log("[Menu] Close");

        _labelTap.isVisible = false;
        _buttonBar.buttonDaily.HideMessage();
        _buttonBar.onlineButtonsTray.Close();
        _buttonBar.Close();

        // Instant closing clears the extra buttons here. The animated path leaves them until
        // Update finishes closing.
        if (instant)
        {
            _buttonBar.x = _buttonsCloseX;
            _extraButtonSpacer.RemoveAllChildren();
            _activeExtraButtons.Clear();
            menuState = MenuStates.Closed;
        }
        else
        {
            _progress = 0.0f;
            menuState = MenuStates.Closing;
        }
    }

    /// <summary>
    /// Update subscription follows the stage, so a removed menu stops animating and registers again
    /// when added back.
    /// </summary>
    public override void HandleAddedToStage()
    {
        ListenForUpdate(Update);
        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
        RemoveListenForUpdate();
        base.HandleRemovedFromStage();
    }

    private void Update()
    {
        switch (menuState)
        {
            case MenuStates.Opening:
                // Progress speed 2 means opening takes 0.5 s. The state becomes Open only once
                // progress passes 1.
                _progress += Core.time * 2.0f;
                _buttonBar.x = NMMath.Lerp_clamp_ease(_buttonsCloseX, _buttonsOpenX, _progress, EaseMethods.easeMethodOutBack);
                if (_progress > 1.0f)
                {
                    menuState = MenuStates.Open;
                }
                break;
            case MenuStates.Open:
                _challengeButtonTimer = _challengeButtonTimer - Core.time;
                if (_challengeButtonTimer <= 0.0f)
                {
                    UpdateDailyChallengeButton();
                    _challengeButtonTimer = 1.0f;
                }
                break;
            case MenuStates.Closing:
                // Closing runs at speed 1, so it takes about a second before the buttons are
                // cleared and the state is Closed.
                _progress += Core.time;
                _buttonBar.x = NMMath.Lerp_clamp_ease(_buttonsOpenX, _buttonsCloseX, _progress, EaseMethods.easeMethodOutBack);
                if (_progress > 1.0f)
                {
                    _extraButtonSpacer.RemoveAllChildren();
                    _activeExtraButtons.Clear();
                    menuState = MenuStates.Closed;
                }
                break;
            default:
                break;
        }

        // The label stays hidden while banners are active. It is made visible again only by Open
        // or EndSharing.
        if (_labelTap.isVisible && AdsManager.instance.bannersActive)
        {
            _labelTap.isVisible = false;
        }

        // The wobble runs only before any score this session. _rotationProgress grows 3 per
        // second, and (int)_rotationProgress % 9 is 7 or 8 for two of every nine units. That gives
        // about 0.67 s of swinging, up to 5 degrees at 3 swings per second, every 3 s.
        _rotationProgress += 3.0f * Core.time;
        if (Stats.instance.scoreSessionRecord <= 0 && ((int)_rotationProgress % 9) > 6)
        {
            _labelTap.rotation = Mathf.Sin(_rotationProgress * Mathf.PI * 2.0f) * 5.0f;
        }
        else
        {
            _labelTap.rotation = 0.0f;
        }
        _labelTap.y = Monster.instance.tapToContinueY;

        _extraButtonSpacer.y = Monster.instance.extraButtonY;
        foreach (var buttonExtra in _activeExtraButtons)
        {
            buttonExtra.Update(Core.time);
        }
    }

    public static Menu instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Menu();
            }
            return _instance;
        }
    }
}
