/*
 * A full-width horizontal line with a scaled text label in its middle that tells the Game when it
 * is passed. SetupScoreMarker has to run before Update on stage; it sets the text, shrinks the
 * label to fit the screen, lays out the spacer and copies the label and line positions onto their
 * shadows. Update cycles the hue, reports the pass once after a 0.4-second delay, then waggles the
 * marker and fades it to grey.
 */
using UnityEngine;

using JalneRen;

public class ScoreMarker : Gizmo
{
    private Game _game;

    private FSpacer _spacer;
    private FSprite _lineLeft;
    private NMLabel _label;
    private FSprite _lineRight;

    private FSprite _lineLeftShadow;
    private NMLabel _labelShadow;
    private FSprite _lineRightShadow;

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

    public ScoreMarker() : base(GizmoTypes.ScoreMarker)
    {
        float height = 10.0f;

        _spacer = new FSpacer(FSpacerType.Horizontal);
        _spacer.spacing = Defines.GUI_SPACING * 3.0f;
        AddChild(_spacer);
        
        // Shadow label added as a static child; its position and scale are set by hand in setup.
        _labelShadow = new NMLabel(Defines.font, " ", 300, -1, -1);
        _labelShadow.shouldDestroyOnRemoveFromStage = false;
        _labelShadow.color = Color.black;
        _labelShadow.alpha = Defines.shadowAlpha;
        _spacer.AddStaticChild(_labelShadow);
        
        _lineLeftShadow = new FSprite("Blank");
        _lineLeftShadow.color = Color.black;
        _lineLeftShadow.alpha = Defines.shadowAlpha;
        // Each line is half the game width and anchored at its inner end, so the halves extend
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

        _label = new NMLabel(Defines.font, " ", 300, -1, -1);
        _label.shouldDestroyOnRemoveFromStage = false;

        _lineLeft = new FSprite("Blank");
        _lineLeft.width = Core.gameWidth * 0.5f + 0.0f;
        _lineLeft.height = height;
        _lineLeft.anchorX = 1.0f;
        _spacer.AddChild(_lineLeft);
        
        _spacer.AddChild(_label);

        _lineRight = new FSprite("Blank");
        _lineRight.width = Core.gameWidth * 0.5f;
        _lineRight.height = height;
        _lineRight.anchorX = 0.0f;
        _spacer.AddChild(_lineRight);
    }

    public void SetupScoreMarker(float y, Game game, string text)
    {
        this.y = y;
        _game = game;

        _spacer.y = 0.0f;

        // Scale goes back to 1 before fitting, so a shorter text on a repeated setup is not left
        // at the previous shrink.
        _label.scale = 1.0f;
        _label.text = text;
        // Shrinks the label to the screen width minus one GUI spacing margin on each side.
        Effects.ScaleToFitWidth(_label, Futile.screen.width - Defines.GUI_SPACING * 2.0f);

        _labelShadow.text = text;

        // this will tell where it is...
        _spacer.UpdatePositions();

        // and this will update the shadows to match everything else
        _lineLeftShadow.x = _lineLeft.x + Defines.shadowOffsetX;
        _lineLeftShadow.y = _lineLeft.y + Defines.shadowOffsetY * 0.25f;
        _lineRightShadow.x = _lineRight.x + Defines.shadowOffsetX;
        _lineRightShadow.y = _lineRight.y + Defines.shadowOffsetY * 0.25f;
        _labelShadow.x = _label.x + Defines.shadowOffsetX;
        _labelShadow.y = _label.y + Defines.shadowOffsetY * 0.25f;
        // The shadow copies the fitted scale so it matches the label.
        _labelShadow.scale = _label.scale;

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
            Vector2 screenPos = container.LocalToOther(GetPosition(), stage);

            // Armed after 0.4 seconds, when progress reaches 1 at 2.5 per second.
            if (_progress >= 1.0f)
            {
                // Passed once the marker is below the touch or below the bottom visible edge;
                // unlike the level end there is no game-state check.
                if (screenPos.y < Core.touchPos.y || screenPos.y < Core.bottomVisibleY)
                {
                    if (!_passed)
                    {
                        _game.ScoreMarkerPassed(this);
                        _passed = true;

                        _waggling = true;
                    }
                }
            }

            if (!_visible)
            {
                // Only this flag is set here; the game is not told.
                if (screenPos.y <= Core.topVisibleY)
                {
                    _visible = true;
                }
            }

            // waggling
            if (_waggling)
            {
                // Cosine bounce at 25 radians per second whose radius shrinks by 15 per second
                // from 10, ending after about two thirds of a second.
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

            // After passing, progress settles at 1 and the colour fades to grey; before, progress
            // keeps growing and cycles the hue.
            if (_passed)
            {
                _saturation = NMMath.Merge(_saturation, _saturationDest, 5.0f * Core.monsterTime);
                _luminance = NMMath.Merge(_luminance, _luminanceDest, 5.0f * Core.monsterTime);

                _progress = NMMath.Merge(_progress, 1.0f, 5.0f * Core.monsterTime);
            }
            else
            {
                _progress += Core.monsterTime * 2.5f;
            }

            _lineLeft.color = RXColor.ColorFromHSL(_progress, _saturation, _luminance);
            _lineRight.color = _lineLeft.color;
            _label.color = _lineLeft.color;
        }
    }
}
