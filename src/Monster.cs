/*
 * Draws and animates the menu monster: a head (top jaw, eyes, logo) and a chin (bottom jaw) that
 * sit at the mouth line while closed. Monster.Update runs a state machine with a time argument. It
 * opens the jaws off screen, snaps them shut with a bounce, or makes them breathe while closed,
 * always through SetJaws. SetJaws also refreshes the public y values that Menu reads each frame.
 * Drops, eyes and logo are updated from the same Update, with drops recycled once they fall off
 * screen.
 */
using System;
using UnityEngine;

/// <summary>
/// Drool drop that fades and grows in, then falls until it leaves the screen. While obsolete it is
/// not updated and can be reused.
/// </summary>
public class Drop : FSprite
{
    private bool _appearing;
    private float _progress;
    private float _velocity;
    public bool obsolete;
    private float _size;

    public Drop(float scale)
        : base("Menu_Monsters/Drop")
    {
        _size = scale;
        anchorY = 1.0f;
        // Starts obsolete, so it is not updated until Reset gives it a place.
        obsolete = true;
        this.scale = 0.0f;
    }

    public void Reset(float x, float y)
    {
        SetPosition(x, y);
        _appearing = true;
        obsolete = false;
        _progress = 0.0f;
        _velocity = 0.0f;
        scale = 0.0f;
        alpha = 0.0f;
    }

    /// <summary>
    /// Appearing takes 0.2 s, scaling from 0 up to its random size. Falling then speeds up by 1000
    /// units per second each second.
    /// </summary>
    public void Update(float time)
    {
        if (_appearing)
        {
            _progress += 5.0f * time;
            scale = _progress * _size;
            alpha = _progress;

            if (_progress >= 1.0f)
            {
                _appearing = false;
            }
        }
        else
        {
            _velocity -= (1000) * time;
            y += _velocity * time;
            // Marked obsolete once the point half its height above its y drops below the screen's
            // bottom edge.
            if ((y + height * 0.5f) < -Futile.screen.halfHeight)
            {
                obsolete = true;
            }
        }
    }
}

public class MonsterEyes : FSpacer
{
    private FSpacer _leftContainer;
    private FSpacer _rightContainer;
    private FSprite _eyeLeft;
    private FSprite _eyeRight;

    private FSprite _pupilLeft;
    private FSprite _pupilRight;

    /// <summary>
    /// Rest positions of the pupils; the Dest fields are where they move towards.
    /// </summary>
    private Vector2 _pupilPosLeft;
    private Vector2 _pupilPosRight;

    private Vector2 _pupilPosLeftDest;
    private Vector2 _pupilPosRightDest;
    private float _lookTimer;

    private float _nextBlinkTime;
    private float _blinkProgress;
    private bool _blinking;

    /// <summary>
    /// Two eye groups side by side. Pupil, shine and lid are added as static children on top of
    /// each eye, so each group scales as one when blinking.
    /// </summary>
    public MonsterEyes() : base(FSpacerType.Horizontal, false)
    {
        spacing = 0.0f;

        _nextBlinkTime = 3.0f;
        _leftContainer = new FSpacer(FSpacerType.Horizontal, false);
        AddChild(_leftContainer);
        _eyeLeft = new FSprite("Menu_Monsters/Eye_Left");
        _leftContainer.AddChild(_eyeLeft);

        _rightContainer = new FSpacer(FSpacerType.Horizontal, false);
        AddChild(_rightContainer);
        _eyeRight = new FSprite("Menu_Monsters/Eye_Right");
        _rightContainer.AddChild(_eyeRight);

        _leftContainer.UpdatePositions();
        _rightContainer.UpdatePositions();
        UpdatePositions();

        // Add pupils
        _pupilLeft = new FSprite("Menu_Monsters/Pupil_Left");
        // Pupils rest 6 units down and 6 units outward from their eye centers.
        _pupilLeft.x = _eyeLeft.x - 6.0f;
        _pupilLeft.y = _eyeLeft.y - 6.0f;
        _leftContainer.AddStaticChild(_pupilLeft);

        FSprite shineLeft = new FSprite("Menu_Monsters/Eye_Shine_Left");
        shineLeft.x = _eyeLeft.x;
        shineLeft.y = _eyeLeft.y;
        _leftContainer.AddStaticChild(shineLeft);

        FSprite lidLeft = new FSprite("Menu_Monsters/Eye_Lid_Left");
        lidLeft.x = _eyeLeft.x;
        lidLeft.y = _eyeLeft.y + 1;
        _leftContainer.AddStaticChild(lidLeft);

        _pupilRight = new FSprite("Menu_Monsters/Pupil_Right");
        _pupilRight.x = _eyeRight.x + 6.0f;
        _pupilRight.y = _eyeRight.y - 6.0f;
        _rightContainer.AddStaticChild(_pupilRight);

        FSprite shineRight = new FSprite("Menu_Monsters/Eye_Shine_Right");
        shineRight.x = _eyeRight.x;
        shineRight.y = _eyeRight.y;
        _rightContainer.AddStaticChild(shineRight);

        FSprite lidRight = new FSprite("Menu_Monsters/Eye_Lid_Right");
        lidRight.x = _eyeRight.x;
        lidRight.y = _eyeRight.y + 1;
        _rightContainer.AddStaticChild(lidRight);

        // Rest and target start equal, so the pupils stay still until the first look.
        _pupilPosLeft = _pupilLeft.GetPosition();
        _pupilPosLeftDest = _pupilLeft.GetPosition();
        _pupilPosRight = _pupilRight.GetPosition();
        _pupilPosRightDest = _pupilRight.GetPosition();
    }


    /// <summary>
    /// Blinks take 1/6 s. The wait between blinks counts down with Core.monsterTime, not the time
    /// argument.
    /// </summary>
    public void Update(float time)
    {
        if (_blinking)
        {
            _blinkProgress += time * 6.0f;
            _leftContainer.scaleY = 1.0f - NMMath.C_curve(NMMath.EaseOutSine(_blinkProgress));
            _rightContainer.scaleY = _leftContainer.scaleY;
            if (_blinkProgress >= 1.0f)
            {
                _blinking = false;
                _nextBlinkTime = NMRandom.Range(1.5f, 4.0f);
            }
        }
        else
        {
            _nextBlinkTime = _nextBlinkTime - Core.monsterTime;
            if (_nextBlinkTime <= 0.0f)
            {
                SoundPlayer.instance.PlaySound("Blink");
                _blinkProgress = 0.0f;
                _blinking = true;
            }
        }

        // Pupils ease towards their targets; the rate grows with the frame time.
        _pupilLeft.x = NMMath.Merge(_pupilLeft.x, _pupilPosLeftDest.x, 50.0f * time);
        _pupilLeft.y = NMMath.Merge(_pupilLeft.y, _pupilPosLeftDest.y, 50.0f * time);

        _pupilRight.x = NMMath.Merge(_pupilRight.x, _pupilPosRightDest.x, 50.0f * time);
        _pupilRight.y = NMMath.Merge(_pupilRight.y, _pupilPosRightDest.y, 50.0f * time);

        // After a look of 0.5 to 1 s, the timer goes below 0 and the pupils return to rest. A new
        // look can start only after the timer falls past -5, so there are at least 5 s of looking
        // ahead in between. Each frame after that, a new look starts if NMRandom.Int(1000) is
        // below 100.
        _lookTimer = _lookTimer - time;
        if (_lookTimer < -5.0f && NMRandom.Int(1000) < 100)
        {
            // The vertical part is never positive, and the angle is turned into radians and
            // negated before use.
            Vector2 direction = new Vector2(NMRandom.Range(-1.0f, 1.0f), NMRandom.Range(-1.0f, 0.0f));
            var lookAngle = direction.GetAngle();
            lookAngle = -NMMath.DegreesToRadians(lookAngle);

            // The pupils move on an ellipse 12% of the eye width across and 8% up and down.
            float lookRangeX = _eyeLeft.width * 0.12f;
            float lookRangeY = _eyeLeft.width * 0.08f;

            _pupilPosLeftDest.x = _pupilPosLeft.x + Mathf.Cos(lookAngle) * lookRangeX;
            _pupilPosLeftDest.y = _pupilPosLeft.y + Mathf.Sin(lookAngle) * lookRangeY;

            _pupilPosRightDest.x = _pupilPosRight.x + Mathf.Cos(lookAngle) * lookRangeX;
            _pupilPosRightDest.y = _pupilPosRight.y + Mathf.Sin(lookAngle) * lookRangeY;

            _lookTimer = NMRandom.Range(0.5f, 1.0f);
        }
        if (_lookTimer < 0.0f)
        {
            _pupilPosLeftDest = _pupilPosLeft;
            _pupilPosRightDest = _pupilPosRight;
        }
    }

    /// <summary>
    /// Setting the timer to 0 sends the pupils back to rest from the next frame on. A blink in
    /// progress is ended at its final lid scale, and the next blink waits 3 to 5 s.
    /// </summary>
    public void ResetEyes()
    {
        _lookTimer = 0;

        if (_blinking)
        {
            _blinking = false;
            _blinkProgress = 1.0f;
            _leftContainer.scaleY = 1.0f - NMMath.C_curve(NMMath.EaseOutSine(_blinkProgress));
            _rightContainer.scaleY = _leftContainer.scaleY;
            _nextBlinkTime = NMRandom.Range(3.0f, 5.0f);
        }
    }
}


/// <summary>
/// Top jaw sprite sized to the screen width, with a solid fill above it up to the top edge and the
/// spots sprite on top.
/// </summary>
public class JawTop : FSpacer
{
    public JawTop(float width) : base(FSpacerType.Vertical, false)
    {
        //Manually add children in order to a) Add the background behind YES even if not part of the spacer, b) avoid topSpacing between children
        float topHeight = Futile.screen.halfHeight - Core.monsterMouthY;

        FSprite topSprite = new FSprite("Menu_Monsters/Jaw_Top");
        topSprite.scale = width / topSprite.width;

        FSprite backgroundImg = new FSprite("Blank");
        backgroundImg.color = RXColor.GetColorFromHex(0xA3DB30);
        backgroundImg.width = topSprite.width;
        // Fill covers the height from the mouth line to the top edge, minus the jaw sprite, plus
        // 10 units of overlap.
        backgroundImg.height = topHeight - topSprite.height + 10;
        AddChild(backgroundImg);

        AddChild(topSprite);

        UpdatePositions();

        FSprite spots = new FSprite("Menu_Monsters/Jaw_Top_Spots");
        // Anchored at its bottom-left corner, at x 0 and the fill's y.
        spots.anchorX = 0.0f;
        spots.anchorY = 0.0f;
        spots.x = 0;
        spots.y = backgroundImg.y;
        AddStaticChild(spots);
    }
}

public class DropLick : GravitySprite
{
    public DropLick() : base("Menu_Monsters/Drop")
    {
        gravity = 1000;
    }

    /// <summary>
    /// Turns each frame to match its velocity angle, less 90 degrees.
    /// </summary>
    public override void Update()
    {
        base.Update();
        rotation = new Vector2(_xSpeed, _ySpeed).GetAngle() - 90;
    }
}

public enum MonsterStates
{
    Closed,
    Opening,
    Open,
    Closing
}

/// <summary>
/// The big menu monster: its head (top jaw, eyes, logo) and chin (bottom jaw) meet at
/// Core.monsterMouthY and fill the screen while closed, and move apart off screen when a game
/// starts. The menu and score board read their positions from it every frame.
/// </summary>
public class Monster : FContainer
{
    private static Monster _instance;

    // Screen y values of the menu parts, already including the current jaw positions.
    public float tapToContinueY;
    public float extraButtonY;
    public float logoBottomY;
    // How far the top jaw is above its closed position.
    public float jawsOffset;

    private MonsterStates _state;
    private float _progress;

    private FContainer _head;
    private FContainer _chin;
    private JawBottom _jawBottom;
    private MonsterEyes _eyes;
    private FSprite _logo;

    private FContainer _dropContainer;
    /// <summary>
    /// Drops are reused, so the list grows only to the most drops falling at once.
    /// </summary>
    private System.Collections.Generic.List<Drop> _drops = new System.Collections.Generic.List<Drop>();
    private float _nextDropTime;

    /// <summary>
    /// Head and chin offsets: 0 is closed at the mouth line, and the Open values put both jaws off
    /// screen.
    /// </summary>
    private float _headOpenY;
    private float _chinOpenY;
    private float _headY;
    private float _chinY;
    private float _headStartY;
    private float _chinStartY;
    private float _breathProgress;

    /// <summary>
    /// The logo scale eases towards _logoProgressDest; ShowLogo and HideLogo set only that target.
    /// </summary>
    private float _logoProgress;
    private float _logoProgressDest;

    private float _tapToContinueBaseY;
    private float _extraButtonBaseY;

    public static Monster instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Monster();
            }
            return _instance;
        }
    }

    private Monster()
    {
        float width = Futile.screen.width;
        float mouthY = Core.monsterMouthY;

        _head = new FContainer();
        AddChild(_head);

        JawTop jawTop = new JawTop(width);
        jawTop.y = mouthY + jawTop.height * 0.5f;
        _head.AddChild(jawTop);

        // Head height runs from the mouth line to the top edge, chin height from the bottom edge
        // to it. For a 960 high screen with the mouth at -100: head 580, chin 380, eyes at 219,
        // extra buttons at 45, tap label at -290.
        float headHeight = Futile.screen.halfHeight - mouthY;
        float chinHeight = mouthY + Futile.screen.halfHeight;

        _eyes = new MonsterEyes();
        _eyes.y = mouthY + headHeight * 0.55f;
        _head.AddChild(_eyes);

        _logo = new FSprite("Logo");
        _logo.y = Futile.screen.halfHeight - Defines.GUI_SPACING * 4.0f - _logo.height * 0.5f;
        logoBottomY = _logo.y - _logo.height * 0.5f;
        _head.AddChild(_logo);

        _chin = new FContainer();
        AddChild(_chin);

        _jawBottom = new JawBottom(width);
        _jawBottom.y = mouthY - _jawBottom.height * 0.5f;
        _chin.AddChild(_jawBottom);

        _dropContainer = new FContainer();
        // Added after both jaws, so drops are drawn in front of them.
        AddChild(_dropContainer);

        // The extra buttons sit between the eyes and the mouth, the tap label in the middle of the
        // bottom jaw.
        _extraButtonBaseY = mouthY + headHeight * 0.25f;
        _tapToContinueBaseY = mouthY - chinHeight * 0.5f;

        // Open means both jaws are fully off screen, with room for the teeth.
        _headOpenY = headHeight + Defines.GUI_SPACING * 10.0f;
        _chinOpenY = -(chinHeight + Defines.GUI_SPACING * 10.0f);

        _nextDropTime = NMRandom.Range(1.0f, 3.0f);

        HideLogo(true);
        // Sets the derived public y values before anything reads them.
        SetJaws(0.0f, 0.0f);
        _state = MonsterStates.Closed;
    }

    public MonsterStates state
    {
        get
        {
            return _state;
        }
    }

    /// <summary>
    /// Opens from the current jaw offsets, which may be mid-breath, so the opening starts where the
    /// mouth is.
    /// </summary>
    public void Open()
    {
        _headStartY = _headY;
        _chinStartY = _chinY;
        _progress = 0.0f;
        _state = MonsterStates.Opening;
    }

    public void Close(bool instant)
    {
        HideLogo(true);

        if (instant)
        {
            SetJaws(0.0f, 0.0f);
            _state = MonsterStates.Closed;
        }
        else
        {
            // The jaws come back in from off screen.
            SetJaws(_headOpenY, _chinOpenY);
            _progress = 0.0f;
            _state = MonsterStates.Closing;
        }
    }

    public void ShowLogo()
    {
        _logoProgressDest = 1.0f;
    }

    /// <summary>
    /// Pose for the share screenshot: the logo at once and the eyes open and looking ahead.
    /// </summary>
    public void PrepSharing()
    {
        _logoProgressDest = 1.0f;
        _logoProgress = 1.0f;
        _logo.scale = 1.0f;
        _eyes.ResetEyes();
    }

    public void StopSharing()
    {
        HideLogo(false);
    }

    private void HideLogo(bool instant)
    {
        _logoProgressDest = 0.0f;
        if (instant)
        {
            _logoProgress = 0.0f;
            _logo.scale = 0.0f;
        }
    }

    /// <summary>
    /// The only place the jaw offsets change. It also refreshes the menu y values, so Menu's label
    /// and buttons move with every breath and slide.
    /// </summary>
    private void SetJaws(float headY, float chinY)
    {
        _headY = headY;
        _chinY = chinY;
        _head.y = headY;
        _chin.y = chinY;

        jawsOffset = headY;
        extraButtonY = _extraButtonBaseY + headY;
        tapToContinueY = _tapToContinueBaseY + chinY;
    }

    public void Update(float time)
    {
        switch (_state)
        {
            case MonsterStates.Opening:
                // Half a second; the jaws pull together a little before they fly apart.
                _progress += time * 2.0f;
                SetJaws(NMMath.Lerp_clamp_ease(_headStartY, _headOpenY, _progress, EaseMethods.easeMethodInBack),
                        NMMath.Lerp_clamp_ease(_chinStartY, _chinOpenY, _progress, EaseMethods.easeMethodInBack));
                if (_progress >= 1.0f)
                {
                    _state = MonsterStates.Open;
                }
                break;

            case MonsterStates.Closing:
                // The jaws snap shut with a bounce, then the monster licks its lips.
                _progress += time * 2.0f;
                SetJaws(NMMath.Lerp_clamp_ease(_headOpenY, 0.0f, _progress, EaseMethods.easeMethodOutBounce),
                        NMMath.Lerp_clamp_ease(_chinOpenY, 0.0f, _progress, EaseMethods.easeMethodOutBounce));
                if (_progress >= 1.0f)
                {
                    SetJaws(0.0f, 0.0f);
                    _breathProgress = 0.0f;
                    _jawBottom.Lick();
                    _state = MonsterStates.Closed;
                }
                break;

            case MonsterStates.Closed:
                // Slow breathing: the mouth opens a few units every three seconds.
                _breathProgress += time;
                // Breath runs from 0 up to 1 and back over 3 s. At the peak the head rises 6 units
                // and the chin drops 3. It starts from a shut mouth because closing sets
                // _breathProgress to 0.
                float breath = (1.0f - Mathf.Cos(_breathProgress * Mathf.PI * 2.0f / 3.0f)) * 0.5f;
                SetJaws(breath * 6.0f, -breath * 3.0f);

                // Drool drips from the top teeth now and then.
                _nextDropTime -= time;
                if (_nextDropTime <= 0.0f)
                {
                    _nextDropTime = NMRandom.Range(1.0f, 4.0f);
                    SpawnDrop();
                }
                break;
        }

        // The logo eases towards its target at rate 3, and its scale overshoots a little on the
        // way with the OutBack ease.
        _logoProgress = NMMath.Merge(_logoProgress, _logoProgressDest, time * 3.0f);
        _logo.scale = NMMath.Lerp_clamp_ease(0.0f, 1.0f, _logoProgress, EaseMethods.easeMethodOutBack);

        _eyes.Update(time);
        _jawBottom.Update(time);

        foreach (Drop drop in _drops)
        {
            if (!drop.obsolete)
            {
                drop.Update(time);
            }
        }
    }

    /// <summary>
    /// Takes the first obsolete drop, or makes a new one with a random size. Drops start within 80%
    /// of the half width from center, at the lower edge of the top jaw.
    /// </summary>
    private void SpawnDrop()
    {
        Drop drop = null;
        foreach (Drop d in _drops)
        {
            if (d.obsolete)
            {
                drop = d;
                break;
            }
        }
        if (drop == null)
        {
            drop = new Drop(NMRandom.Range(0.5f, 1.0f));
            _drops.Add(drop);
            _dropContainer.AddChild(drop);
        }
        drop.Reset(NMRandom.Range(-Futile.screen.halfWidth * 0.8f, Futile.screen.halfWidth * 0.8f), Core.monsterMouthY + _headY);
    }
}
