/*
 * A full-width horizontal line with a label in its middle that marks the end of a level and tells
 * the Game when it appears and when it is passed. SetupLevelEnd has to run before Update on stage,
 * because Update calls the stored Game; it picks a score-font label for digit-only text or a
 * general text label, lays out the line and places the shadows. Update drives a hue cycle, a
 * one-time pass check, a decaying vertical waggle after passing and a fade to grey.
 */
using UnityEngine;

using JalneRen;

public class LevelEnd : Gizmo
{
    private Game _game;

    /// <summary>
    /// Lays out left line, label spacer and right line in a row; its y carries the waggle offset.
    /// </summary>
    private FSpacer _spacer;
    /// <summary>
    /// Vertical spacer holding whichever label pair SetupLevelEnd picked.
    /// </summary>
    private FSpacer _labelSpacer;
    private FSprite _lineLeft;
    private FLabel _label;
    private NMLabel _labelText;
    private FSprite _lineRight;

    private FSprite _lineLeftShadow;
    private FLabel _labelShadow;
    private NMLabel _labelShadowText;
    private FSprite _lineRightShadow;

    /// <summary>
    /// Serves both as the line hue and as the delay that arms the pass check.
    /// </summary>
    private float _progress;
    private float _saturation;
    private float _luminance;
    private float _saturationDest;
    private float _luminanceDest;

    private bool _waggling;
    private float _waggleProgress;
    private float _waggleOffset;
    private float _waggleRadius;

    private bool _passed;
    private bool _visible;

    private int _levelNr;

    public LevelEnd() : base(GizmoTypes.LevelEnd)
    {
        float height = 10.0f;

        _spacer = new FSpacer(FSpacerType.Horizontal);
        _spacer.spacing = Defines.GUI_SPACING * 2.0f;
        AddChild(_spacer);

        _lineLeftShadow = new FSprite("Blank");
        _lineLeftShadow.color = Color.black;
        _lineLeftShadow.alpha = Defines.shadowAlpha;
        // Each line is half the game width and anchored at its inner end, so the two halves extend
        // outward from the label.
        _lineLeftShadow.width = Core.gameWidth * 0.5f + 0.0f;
        _lineLeftShadow.height = height;
        _lineLeftShadow.anchorX = 1.0f;
        _spacer.AddStaticChild(_lineLeftShadow);

        _lineRightShadow = new FSprite("Blank");
        _lineRightShadow.color = Color.black;
        _lineRightShadow.alpha = Defines.shadowAlpha;
        _lineRightShadow.width = Core.gameWidth * 0.5f;
        _lineRightShadow.height = height;
        _lineRightShadow.anchorX = 0.0f;
        _spacer.AddStaticChild(_lineRightShadow);

        _lineLeft = new FSprite("Blank");
        _lineLeft.width = Core.gameWidth * 0.5f + 0.0f;
        _lineLeft.height = height;
        _lineLeft.anchorX = 1.0f;
        _spacer.AddChild(_lineLeft);

        _labelSpacer = new FSpacer(FSpacerType.Vertical);
        _spacer.AddChild(_labelSpacer);

        _lineRight = new FSprite("Blank");
        _lineRight.width = Core.gameWidth * 0.5f;
        _lineRight.height = height;
        _lineRight.anchorX = 0.0f;
        _spacer.AddChild(_lineRight);

        _labelShadow = new FLabel("Font_Score", " ");
        _labelShadow.color = Color.black;
        _labelShadow.alpha = Defines.shadowAlpha;
        _labelShadow.x = Defines.shadowOffsetX;
        _labelShadow.y = Defines.shadowOffsetY * 0.25f;

        _labelShadowText = new NMLabel(Defines.font, " ", 500, -1, -1);
        // Not destroyed when removed, so SetupLevelEnd can detach and reattach it on each setup.
        _labelShadowText.shouldDestroyOnRemoveFromStage = false;
        _labelShadowText.color = Color.black;
        _labelShadowText.alpha = Defines.shadowAlpha;
        _labelShadowText.x = Defines.shadowOffsetX;
        _labelShadowText.y = Defines.shadowOffsetY * 0.25f;

        // Neither label pair is attached here; SetupLevelEnd adds one of them.
        _label = new FLabel("Font_Score", " ");
        _labelText = new NMLabel(Defines.font, " ", 500, -1, -1);
        _labelText.shouldDestroyOnRemoveFromStage = false;
    }

    /// <summary>
    /// True when every character is 0 to 9, including for an empty string, which therefore takes
    /// the score-font label.
    /// </summary>
    private bool IsDigitsOnly(string str)
    {
        foreach (char c in str)
        {
            if (c < '0' || c > '9')
            {
                return false;
            }
        }

        return true;
    }

    public void SetupLevelEnd(float y, Game game, string text, int levelNr)
    {
        this.y = y;
        _levelNr = levelNr;
        _game = game;

        _spacer.y = 0.0f;

        // Both pairs are detached first so only the chosen pair ends up in the label spacer on a
        // repeated setup.
        _label.RemoveFromContainer();
        _labelText.RemoveFromContainer();
        _labelShadow.RemoveFromContainer();
        _labelShadowText.RemoveFromContainer();
        _labelSpacer.RemoveAllChildren();

        if (IsDigitsOnly(text))
        {
            _label.text = text;
            _labelShadow.text = text;

            _labelSpacer.AddStaticChild(_labelShadow);
            _labelSpacer.AddChild(_label);
        }
        else
        {
            _labelText.text = text;
            _labelShadowText.text = text;

            _labelSpacer.AddStaticChild(_labelShadowText);
            _labelSpacer.AddChild(_labelText);
        }

        // The inner spacer is laid out before the outer spacer that contains it.
        _labelSpacer.UpdatePositions();

        // this will tell where it is...
        _spacer.UpdatePositions();

        // and this will update the shadows to match everything else
        _lineLeftShadow.x = _lineLeft.x + Defines.shadowOffsetX;
        _lineLeftShadow.y = _lineLeft.y + Defines.shadowOffsetY * 0.25f;
        _lineRightShadow.x = _lineRight.x + Defines.shadowOffsetX;
        _lineRightShadow.y = _lineRight.y + Defines.shadowOffsetY * 0.25f;

        // Starts colourful; once passed, saturation eases to 0 and luminance to 0.8, so the marker
        // ends grey.
        _saturation = 0.7f;
        _luminance = 0.75f;

        _saturationDest = 0.0f;
        _luminanceDest = 0.8f;

        _waggling = false;
        _waggleProgress = 0.0f;
        _waggleOffset = 0.0f;
        _waggleRadius = 10.0f;

        _progress = 0.0f;
        _passed = false;
        _visible = false;
    }

    public override void Update()
    {
        if (stage != null)
        {
            // Gizmo position converted to stage coordinates for the screen checks below.
            Vector2 screenPos = container.LocalToOther(GetPosition(), stage);

            // The pass check is armed only once progress reaches 1, which takes 0.4 seconds of
            // monster time at 2.5 per second.
            if (_progress >= 1.0f)
            {
                // Passed when the marker is below the touch or below the bottom visible edge; the
                // game is told once, and only while it is Playing, so a later frame can still
                // report it if the state was different.
                if (screenPos.y < Core.touchPos.y || screenPos.y < Core.bottomVisibleY)
                {
                    if (!_passed)
                    {
                        if (_game.state == GameStates.Playing)
                        {
                            _game.LevelEndPassed(this);
                            _passed = true;

                            _waggling = true;
                        }
                    }
                }
            }

            if (!_visible)
            {
                // Reported once, when the marker comes down to the top visible edge.
                if (screenPos.y <= Core.topVisibleY)
                {
                    _visible = true;
                    _game.LevelEndEnteredScreen(this);
                }
            }

            // waggling
            if (_waggling)
            {
                // Cosine bounce at 25 radians per second whose radius shrinks by 15 per second
                // from 10, so it settles after about two thirds of a second.
                _waggleProgress += Core.monsterTime * 25.0f;
                _waggleOffset = Mathf.Cos(_waggleProgress) * _waggleRadius;
                _waggleRadius -= Core.monsterTime * 15.0f;

                _spacer.y = _waggleOffset;

                if (_waggleRadius <= 0.0f)
                {
                    _spacer.y = 0.0f;
                    _waggleOffset = 0.0f;
                    _waggling = false;
                }
            }

            if (_passed)
            {
                _saturation = NMMath.Merge(_saturation, _saturationDest, 5.0f * Core.monsterTime);
                _luminance = NMMath.Merge(_luminance, _luminanceDest, 5.0f * Core.monsterTime);

                // After passing, progress eases toward 1 instead of growing, holding the hue still
                // while the colour fades.
                _progress = NMMath.Merge(_progress, 1.0f, 5.0f * Core.monsterTime);
            }
            else
            {
                // Before passing, progress keeps increasing at 2.5 per second and drives the hue
                // of the lines and label.
                _progress += Core.monsterTime * 2.5f;
            }

            _lineLeft.color = RXColor.ColorFromHSL(_progress, _saturation, _luminance);
            _lineRight.color = _lineLeft.color;
            // Only one label pair is attached, so only the label on stage is recoloured.
            if (_label.stage != null)
            {
                _label.color = _lineLeft.color;
            }
            if (_labelText.stage != null)
            {
                _labelText.color = _lineLeft.color;
            }
        }
    }

    public int levelNr
    {
        get { return _levelNr; }
    }
}
