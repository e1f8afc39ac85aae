/*
 * Builds and animates a full-width banner strip whose layout depends on a ButtonExtraTypes value.
 * The strip holds a label, sometimes a number or diamond, and for most types an icon pinned to the
 * right edge with an invisible touch area over the whole strip. The node starts hidden. Open and
 * Close only set a state and a timer, so the owner must call Update every frame with the elapsed
 * seconds for the delay, slide-in and slide-out to run. Update also drives the icon waggle, the
 * text colour pulse, the occasional shine sweep and, for NextFreeGift, the countdown text.
 */
using UnityEngine;
using System;

/// <summary>
/// Selects the constructor's layout. Only the types that create an icon sprite get a shine and a
/// touch area: Unlock, Facebook, Rate, WatchVideo, FreeGift, ShareWithReward and RemoveAds.
/// VideoReward, ToGo and NextFreeGift are display-only and never raise ButtonExtraPressed.
/// </summary>
public enum ButtonExtraTypes
{
    WatchVideo,
    VideoReward,
    Unlock,
    ShareWithReward,
    RemoveAds,
    FreeGift,
    NextFreeGift,
    Rate,
    Facebook,
    ToGo
}

/// <summary>
/// Open and Close enter one of the two delay states. Update moves on to Opening or Closing when the
/// timer runs out, then to Open or Closed when the slide ends.
/// </summary>
public enum ButtonExtraStates
{
    Closed,
    DelayForOpen,
    Opening,
    Open,
    DelayForClose,
    Closing
}

/// <summary>
/// How Update animates _blinker each frame: Waggle rotates it in bursts, OnOff toggles its
/// visibility, ColorShift pulses tint and scale, and Bounce pulses scale around 1.5.
/// </summary>
public enum BlinkTypes
{
    Waggle,
    OnOff,
    ColorShift,
    Bounce
}

public class ButtonExtra : FSpacer
{
    public delegate void ButtonExtraEventHandler(ButtonExtra buttonExtra);
    /// <summary>
    /// Raised on a release over the touch area, and only while disableTouch is false; with no
    /// subscriber the button sound is not played either.
    /// </summary>
    public event ButtonExtraEventHandler ButtonExtraPressed;

    private FSliceSprite _banner;

    private FSprite _shine;
    private bool _shining;
    private float _shineProgress;
    /// <summary>
    /// Seconds left before a requested sweep starts; Update counts it down while _shining is true.
    /// </summary>
    private float _shineDelay;

    private FSpacer _content;
    /// <summary>
    /// Resting x of the content row, captured after layout and after the icon offset; the open and
    /// close slides are interpolated relative to it.
    /// </summary>
    private float _contentX;

    private ButtonExtraStates _state;
    /// <summary>
    /// Seconds left while in a delay state, or slide progress from 0 to 1 while in Opening and
    /// Closing.
    /// </summary>
    private float _progress;

    private ButtonExtraTypes _buttonExtraType;
    public ButtonExtraTypes buttonExtraType { get { return _buttonExtraType; } }

    /// <summary>
    /// The node the blink animation acts on. It is set to the icon sprite, so it stays null for
    /// types without one.
    /// </summary>
    private FNode _blinker;
    private BlinkTypes _blinkType;
    private float _blinkerProgress;

    private NMLabel _text;
    public NMLabel text { get { return _text; } }
    /// <summary>
    /// When false, Update resets the label's colour and scale every frame, so colours set on text
    /// from outside do not persist.
    /// </summary>
    public bool colorShiftText = false;
    private float _colorShiftProgress;

    public ButtonExtraStates state { get { return _state; } }

    private FSprite _button;
    /// <summary>
    /// Resting x of the icon, which the open slide ends at.
    /// </summary>
    private float _buttonX;

    /// <summary>
    /// Each touch handler checks this flag, so it can be toggled at any time without removing the
    /// touch area.
    /// </summary>
    public bool disableTouch = false;

    /// <summary>
    /// amount is shown only by VideoReward and ToGo.
    /// </summary>
    public ButtonExtra(ButtonExtraTypes buttonExtraType, int amount = 0) : base(FSpacerType.Horizontal, false)
    {
        _buttonExtraType = buttonExtraType;

        // The banner is 20% wider than the screen, so its ends stay off-screen; its height is set
        // to 40 once the content is built.
        _banner = new FSliceSprite("Bar", Futile.screen.width, 100, 10f, 10f, 10f, 10f);
        _banner.alpha = 0.2f;
        _banner.width = Futile.screen.width * 1.2f;
        AddChild(_banner);

        _content = new FSpacer(FSpacerType.Horizontal, false);
        _content.autoUpdate = false;
        _content.spacing = Defines.GUI_SPACING * 2f;
        _content.marginTop = Defines.GUI_SPACING;
        _content.marginBottom = Defines.GUI_SPACING;

        bool shine = false;

        switch (_buttonExtraType)
        {
            case ButtonExtraTypes.Unlock:
                _text = new NMLabel(Defines.font, TextManager.GetInstance().GetText("NEW_TRAIL"), Defines.buttonExtraFontSize);
                _content.AddChild(_text);
                // An empty sprite 10 wide keeps a gap between the label and the icon side of the
                // strip.
                FSprite marginSprite1 = new FSprite("Empty");
                marginSprite1.width = 10;
                _content.AddChild(marginSprite1);
                _button = new FSprite("Banner_Gift");
                AddStaticChild(_button);
                // The icon itself is what waggles.
                _blinker = _button;
                _blinkType = BlinkTypes.Waggle;
                shine = true;
                AddShine();
                break;
            case ButtonExtraTypes.Facebook:
                _text = new NMLabel(Defines.font, TextManager.GetInstance().GetText("LIKE"), Defines.buttonExtraFontSize);
                _content.AddChild(_text);
                FSprite marginSprite2 = new FSprite("Empty");
                marginSprite2.width = 10;
                _content.AddChild(marginSprite2);
                _button = new FSprite("Banner_Facebook");
                AddStaticChild(_button);
                _blinker = _button;
                _blinkType = BlinkTypes.Waggle;
                shine = true;
                AddShine();
                break;
            case ButtonExtraTypes.Rate:
                _text = new NMLabel(Defines.font, TextManager.GetInstance().GetText("RATE"), Defines.buttonExtraFontSize);
                _content.AddChild(_text);
                FSprite marginSprite3 = new FSprite("Empty");
                marginSprite3.width = 10;
                _content.AddChild(marginSprite3);
                _button = new FSprite("Banner_Rate");
                AddStaticChild(_button);
                _blinker = _button;
                _blinkType = BlinkTypes.Waggle;
                shine = true;
                AddShine();
                break;
            case ButtonExtraTypes.WatchVideo:
                _text = new NMLabel(Defines.font, TextManager.GetInstance().GetText("FREE"), Defines.buttonExtraFontSize);
                _content.AddChild(_text);
                FSprite diamond = new FSprite("Diamond");
                diamond.scale = 0.6f;
                _content.AddChild(diamond);
                FSprite marginSprite4 = new FSprite("Empty");
                marginSprite4.width = 10;
                _content.AddChild(marginSprite4);
                _button = new FSprite("Banner_Watch");
                AddStaticChild(_button);
                _blinker = _button;
                _blinkType = BlinkTypes.Waggle;
                shine = true;
                AddShine();
                break;
            case ButtonExtraTypes.VideoReward:
                NMLabel number1 = new NMLabel(Defines.font, "" + amount, Defines.buttonExtraFontSize);
                number1.color = Defines.textColor;
                FSprite diamondVideoReward = new FSprite("Diamond");
                diamondVideoReward.scale = 0.6f;
                _text = new NMLabel(Defines.font, TextManager.GetInstance().GetText("EARNED"), Defines.buttonExtraFontSize);
                // In Spanish the word comes before the number and diamond; every other language
                // puts the number first.
                if (Settings.instance.language.Equals("Spanish"))
                {
                    _content.AddChild(_text);
                    _content.AddChild(number1);
                    _content.AddChild(diamondVideoReward);
                }
                else
                {
                    _content.AddChild(number1);
                    _content.AddChild(diamondVideoReward);
                    _content.AddChild(_text);
                }
                break;
            case ButtonExtraTypes.ToGo:
                NMLabel number2 = new NMLabel(Defines.font, "" + amount, Defines.buttonExtraFontSize);
                number2.color = Defines.textColor;
                FSprite diamondToGo = new FSprite("Diamond");
                diamondToGo.scale = 0.6f;
                _text = new NMLabel(Defines.font, TextManager.GetInstance().GetText("TO_GO"), Defines.buttonExtraFontSize);

                if (Settings.instance.language.Equals ("Spanish")) {
                        _content.AddChild (_text);
                        _content.AddChild (number2);
                        _content.AddChild (diamondToGo);
                } else if(Settings.instance.language.Equals ("Japanese")){
                        _content.AddChild (_text);
                        _content.AddChild (diamondToGo);
                    NMLabel colon = new NMLabel (Defines.font, "：", Defines.buttonExtraFontSize);
                    colon.color = Defines.textColor;
                    _content.AddChild (colon);
                        _content.AddChild (number2);
                } else {
                        _content.AddChild (number2);
                        _content.AddChild (diamondToGo);
                        _content.AddChild (_text);
                }

                break;
            case ButtonExtraTypes.FreeGift:
                _text = new NMLabel(Defines.font, TextManager.GetInstance().GetText("FREE_GIFT"), Defines.buttonExtraFontSize);
                _content.AddChild(_text);
                FSprite marginSprite5 = new FSprite("Empty");
                marginSprite5.width = 10;
                _content.AddChild(marginSprite5);
                _button = new FSprite("Banner_Gift");
                AddStaticChild(_button);
                _blinker = _button;
                _blinkType = BlinkTypes.Waggle;
                shine = true;
                AddShine();
                break;
            case ButtonExtraTypes.NextFreeGift:
                // The remaining time is formatted into the localized template here and again on
                // every Update, so the label counts down.
                string msg = string.Format(TextManager.GetInstance().GetText("NEXT_GIFT_IN"), FreeGiftManager.instance.GetTimeUntilNextGift());
                // This label uses buttonFontSize rather than buttonExtraFontSize.
                _text = new NMLabel(Defines.font, msg, Defines.buttonFontSize);
                _content.AddChild(_text);
                break;
            case ButtonExtraTypes.ShareWithReward:
                _text = new NMLabel(Defines.font, TextManager.GetInstance().GetText("SHARE"), Defines.buttonExtraFontSize);
                _content.AddChild(_text);
                FSprite marginSprite6 = new FSprite("Empty");
                marginSprite6.width = 10;
                _content.AddChild(marginSprite6);
                _button = new FSprite("Banner_Share");
                AddStaticChild(_button);
                _blinker = _button;
                _blinkType = BlinkTypes.Waggle;
                shine = true;
                AddShine();
                break;
            case ButtonExtraTypes.RemoveAds:
                _text = new NMLabel(Defines.font, TextManager.GetInstance().GetText("REMOVE_ADS"), Defines.buttonExtraFontSize);
                _content.AddChild(_text);
                FSprite marginSprite7 = new FSprite("Empty");
                marginSprite7.width = 10;
                _content.AddChild(marginSprite7);
                _button = new FSprite("Banner_No_Ads");
                AddStaticChild(_button);
                _blinker = _button;
                _blinkType = BlinkTypes.Waggle;
                shine = true;
                AddShine();
                break;
        }

        // The row is laid out once all its children exist, then added to the strip as a single
        // static child.
        _content.UpdatePositions();
        AddStaticChild(_content);

        _banner.height = 40f;
        // The shine was created before the height was known, so it is resized here to match.
        if(_shine != null)
        {
            _shine.height = _banner.height;
        }

        // The strip is laid out first; the icon and content positions set below are then recorded
        // as their rest positions.
        UpdatePositions();

        if (_button != null)
        {
            // The icon sits against the right screen edge with one GUI_SPACING gap, and the
            // content shifts left by half the icon width minus a spacing. Example: screen 640
            // wide, icon 100 wide, spacing 10 gives icon x = 320 - 50 - 10 = 260 and content x =
            // -50 + 10 = -40.
            _button.x = Futile.screen.halfWidth - _button.element.sourceSize.x * 0.5f - Defines.GUI_SPACING;
            _content.x = -_button.element.sourceSize.x * 0.5f + Defines.GUI_SPACING;
            _buttonX = _button.x;
        }

        _contentX = _content.x;

        // Only the types that created an icon set shine, so only they get a touch area.
        if (shine)
        {
            AddButton();
        }
        // The strip stays hidden until Open.
        isVisible = false;

        // The content row is fitted to the width left beside the icon. Example: screen 640,
        // spacing 10, icon 100 gives 640 - 20 - (100 - 10) = 530.
        float scaleToWidth = Futile.screen.width - Defines.GUI_SPACING * 2f;
        if (_button != null) {

            scaleToWidth -= _button.width - Defines.GUI_SPACING;
        }
        Effects.ScaleToFitWidth(_content, scaleToWidth);
    }

    /// <summary>
    /// Creates the sweep sprite invisible and just in front of the banner; Update moves it and
    /// shows it only during a sweep.
    /// </summary>
    void AddShine()
    {
        _shine = new FSprite("Shine");

        _shine.alpha = 0;
        AddStaticChild(_shine);
        _shine.MoveInFrontOfOtherNode(_banner);
    }

    /// <summary>
    /// Adds an invisible touch area centred on the banner, as tall as the banner and 80 wider, so a
    /// press anywhere on the strip counts. A press squashes the strip vertically to 0.9 as
    /// feedback. A release inside restores it, plays the button sound and raises
    /// ButtonExtraPressed. A release outside only restores it.
    /// </summary>
    void AddButton()
    {
        FButton button = new FButton("Blank");
        button.sprite.color = Color.red;
        button.x = _banner.x;
        button.y = 0f;
        button.sprite.width = (_banner.width + 80);
        button.sprite.height = _banner.height;
        // Alpha 0 hides the red sprite; it only marks the touch area.
        button.alpha = 0f;
        AddStaticChild(button);
        button.SignalPress += delegate(FButton b)
        {
            if (disableTouch == false) scaleY = 0.9f;
        };
        button.SignalRelease += delegate(FButton b)
        {
            if (disableTouch == false){
                scaleY = 1f;
                if (ButtonExtraPressed != null)
                    {
                        SoundPlayer.instance.PlaySound("Button");
                        ButtonExtraPressed(this);
                    }
            }
        };
        button.SignalReleaseOutside += delegate(FButton b)
        {
            if (disableTouch == false) scaleY = 1f;
        };
    }

    /// <summary>
    /// With instant, the strip appears open at once. Otherwise it is flattened to scaleY 0 and
    /// waits delay seconds, then grows and slides in from the left during Update. A shine sweep is
    /// queued to start half a second after the delay ends.
    /// </summary>
    public void Open(bool instant, float delay)
    {
        isVisible = true;
        if (instant)
        {
            // The content and icon go back to their resting places, which a close may have slid
            // them out of.
            scaleY = 1f;
            _content.x = _contentX;
            if (_button != null)
            {
                _button.x = _buttonX;
            }
            _state = ButtonExtraStates.Open;
        }
        else
        {
            scaleY = 0f;
            _progress = delay;
            _state = ButtonExtraStates.DelayForOpen;
            if (_shine != null)
            {
                Shine(delay + 0.5f);
            }
        }
    }

    /// <summary>
    /// Close never changes isVisible; a closed strip is only flattened to scaleY 0. A non-instant
    /// close waits delay seconds at full height, then shrinks and slides out to the right.
    /// </summary>
    public void Close(bool instant, float delay)
    {
        if (instant)
        {
            scaleY = 0f;
            _state = ButtonExtraStates.Closed;
        }
        else
        {
            scaleY = 1f;
            _progress = delay;
            _state = ButtonExtraStates.DelayForClose;
        }
    }

    /// <summary>
    /// Restarts the sweep from the left after delay seconds; it does nothing for types without a
    /// shine sprite.
    /// </summary>
    public void Shine(float delay)
    {
        if (_shine != null)
        {
            _shining = true;
            _shineProgress = 0;
            _shineDelay = delay;
        }
    }

    /// <summary>
    /// Must be called every frame with the elapsed seconds. The blink, text, state and shine steps
    /// run one after another, each behind its own null or state check.
    /// </summary>
    public void Update(float time)
    {
        if (_buttonExtraType == ButtonExtraTypes.NextFreeGift)
        {
            _text.text = string.Format(TextManager.GetInstance().GetText("NEXT_GIFT_IN"), FreeGiftManager.instance.GetTimeUntilNextGift());
        }

        if (_blinker != null)
        {
            switch (_blinkType)
            {
                case BlinkTypes.OnOff:
                    // Visibility flips every 0.4 seconds.
                    _blinkerProgress -= time;
                    if (_blinkerProgress <= 0)
                    {
                        _blinker.isVisible = !_blinker.isVisible;
                        _blinkerProgress = 0.4f;
                    }
                    break;
                case BlinkTypes.ColorShift:
                    // Color.Lerp clamps its factor to 0..1, so during the half of each sine cycle
                    // where the sine is negative, the tint holds at textColor while the scale dips
                    // below 1.
                    _blinkerProgress += time * 5f;
                    if (_blinker is FSprite)
                    {
                        (_blinker as FSprite).color = Color.Lerp(Defines.textColor, Defines.textHighlightColor, Mathf.Sin(_blinkerProgress));
                        _blinker.scale = 1f + Mathf.Sin(_blinkerProgress) * 0.05f;
                    }
                    break;
                case BlinkTypes.Bounce:
                    _blinkerProgress += time * 5f;
                    // Scale pulses between 1.4 and 1.6.
                    _blinker.scale = 1.5f + Mathf.Sin(_blinkerProgress) * 0.1f;
                    break;
                case BlinkTypes.Waggle:
                    // Progress grows by 3 per second. Its integer part modulo 6 is above 3 only
                    // for 4 and 5, so the icon rocks for 2 of every 6 units: about 0.67 s of
                    // motion, then 1.33 s still, repeating every 2 s. Within a burst the sine
                    // completes one period per unit, which gives two full swings of up to 4
                    // degrees.
                    _blinkerProgress += 3f * time;
                    if ((int)_blinkerProgress % 6 > 3)
                    {
                        _blinker.rotation = Mathf.Sin(_blinkerProgress * Mathf.PI *2f) * 4f;
                    }
                    else
                    {
                        _blinker.rotation = 0.0f;
                    }
                    break;
            }
        }

        if (_text != null)
        {
            if (colorShiftText == true)
            {
                // The same pulse as ColorShift, with the colours swapped and half the scale
                // amplitude (±2.5%); negative sine values clamp to textHighlightColor.
                _colorShiftProgress += time * 5f;
                _text.color = Color.Lerp(Defines.textHighlightColor, Defines.textColor, Mathf.Sin(_colorShiftProgress));
                _text.scale = 1f + Mathf.Sin(_colorShiftProgress) * 0.025f;
            }
            else
            {
                _text.color = Defines.textColor;
                _text.scale = 1f;
            }
        }

        switch (_state)
        {
            case ButtonExtraStates.DelayForOpen:
                // The delay states only count down; the strip keeps the scale and position it
                // already had.
                _progress -= time;
                if (_progress <= 0)
                {
                    _state = ButtonExtraStates.Opening;
                    // Progress is reset to 0, dropping any overshoot of the timer, so the slide
                    // always starts from its beginning.
                    _progress = 0;
                }
                break;
            case ButtonExtraStates.DelayForClose:
                _progress -= time;
                if (_progress <= 0)
                {
                    _state = ButtonExtraStates.Closing;
                    _progress = 0;
                }
                break;
            case ButtonExtraStates.Opening:
                // At 1.5 per second the slide lasts about two thirds of a second.
                _progress += (time * 1.5f);
                float easeOut = NMMath.EaseOutBack(_progress);
                // The same eased value drives the height, through a sine, and the content and
                // icon, which travel in from one screen width to the left of their rest positions.
                scaleY = Mathf.Sin(NMMath.Lerp(0, Mathf.PI * 0.5f * easeOut, easeOut));

                _content.x = NMMath.Lerp(_contentX - Futile.screen.width, _contentX, easeOut);
                if (_button != null)
                {
                    _button.x = NMMath.Lerp(_buttonX - Futile.screen.width, _buttonX, easeOut);
                }

                if (_progress >= 1)
                {
                    scaleY = 1f;
                    _state = ButtonExtraStates.Open;
                }
                break;
            case ButtonExtraStates.Closing:
                _progress += (time * 1.5f);
                // Easing 1 - progress runs the opening curve backwards. The height falls, and the
                // content and icon move from their rest positions toward one screen width to the
                // right.
                float easeIn = NMMath.EaseOutBack(1f - _progress);
                scaleY = Mathf.Sin(NMMath.Lerp(0, Mathf.PI * 0.5f * easeIn, easeIn));

                _content.x = NMMath.Lerp(_contentX + Futile.screen.width, _contentX, easeIn);
                if (_button != null)
                {
                    _button.x = NMMath.Lerp(_buttonX + Futile.screen.width, _buttonX, easeIn);
                }

                if (_progress >= 1)
                {
                    // A closed strip keeps isVisible true and is only flattened; its content stays
                    // shifted right until the next Open moves it.
                    scaleY = 0f;
                    _state = ButtonExtraStates.Closed;
                }
                break;
        }

        if (_shine != null)
        {
            if (_shining)
            {
                // The delay is counted down first. Once it passes zero, the sweep crosses from one
                // screen width left to one screen width right of centre at 30% alpha in about two
                // thirds of a second, then hides.
                _shineDelay -= time;
                if (_shineDelay <= 0)
                {
                    _shineProgress += (time * 1.5f);
                    _shine.alpha = 0.3f;
                    _shine.x = NMMath.Lerp(-Futile.screen.width, Futile.screen.width, _shineProgress);
                    _shine.y = _banner.y;
                    if (_shineProgress >= 1)
                    {
                        _shine.alpha = 0f;
                        _shining = false;
                    }
                }
            }
            else
            {
                // While idle, each Update has a random chance to start a sweep at once:
                // NMRandom.Int(1000) must fall below 10 for Unlock and below 5 for the other
                // types. The chance is per call, so how often a sweep fires depends on the frame
                // rate.
                if (NMRandom.Int(1000) < ((_buttonExtraType  == ButtonExtraTypes.Unlock)? 10 : 5))
                {
                    Shine(0f);
                }
            }
        }
    }

}
