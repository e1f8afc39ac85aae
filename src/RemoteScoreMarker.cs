/*
 * Shows another player's score as a tilted name tag on a colored splatter, placed up the play
 * field according to the score value. The constructor builds the splatter, a sliced background and
 * a label once. Reset refills them from a Score so one marker can be reused, sizing the background
 * to the label and keeping the label inside the game width.
 */
using UnityEngine;

public class RemoteScoreMarker : FContainer
{
    private FSprite _splatter;
    private FSliceSprite _background;
    private NMLabel _labelName;

    private float _gameWidth;

    public RemoteScoreMarker(float gameWidth)
    {
        _gameWidth = gameWidth;

        _splatter = new FSprite("Splatter3");
        _splatter.rotation = NMRandom.Float(360f);
        _splatter.alpha = 0.7f;
		_splatter.scale = 1.35f;
        AddChild(_splatter);

        _background = new FSliceSprite("Price", 200, 200, 20, 20, 20, 20);
        AddChild(_background);

        _labelName = new NMLabel(Defines.font, " ", Defines.textFontSizeSmall);
		_labelName.shouldDestroyOnRemoveFromStage = false;
        _labelName.color = Defines.textColor;
        AddChild(_labelName);
    }

    public void Reset(Score score)
    {
        _splatter.SetElementByName(NMRandom.PlusMin() < 0 ? "Splatter3" : "Splatter4");
        alpha = 1f;

        _labelName.isVisible = true;
        _labelName.text = score.alias;
        _labelName.TruncateToWidth(180f);
        _labelName.isVisible = true;

        _background.width = _labelName.width + Defines.GUI_SPACING * 4;
        _background.height = _labelName.height + Defines.GUI_SPACING * 3;

        // The column comes from the score modulo 3: remainder 0 is left, 1 is center and 2 is
        // right, a quarter screen width apart, so a score of 7 lands in the center.
        x = ((score.score % 3) - 1) * Futile.screen.halfWidth * 0.5f;
        // Height rises by 40 for every SCORE_PER_CELL points.
        y = score.score * 40 * (1f / Defines.SCORE_PER_CELL);

        // Shifts the marker back so the label plus a GUI_SPACING margin stays within ±gameWidth/2.
        if (x - _labelName.width * 0.5f - Defines.GUI_SPACING < -_gameWidth * 0.5f)
        {
            x = -_gameWidth * 0.5f + _labelName.width * 0.5f + Defines.GUI_SPACING;
        }

        if (x + _labelName.width * 0.5f + Defines.GUI_SPACING > _gameWidth * 0.5f)
        {
            x = _gameWidth * 0.5f - _labelName.width * 0.5f - Defines.GUI_SPACING;
        }

        rotation = NMRandom.Range(-10, 10);

        int colorIndex = 0;

        // Settings 0 to 4 pick that color directly, and 5 derives the index from the position; the
        // Mod below wraps any index into the color table.
        switch(Settings.instance.splatterColor)
        {
            case 0:
                colorIndex = 0;
                break;
            case 1:
                colorIndex = 1;
                break;
            case 2:
                colorIndex = 2;
                break;
            case 3:
                colorIndex = 3;
                break;
            case 4:
                colorIndex = 4;
                break;
            case 5:
                colorIndex = (int)x + (int)y;
                break;
        }

        _splatter.color = Defines.SPLATTER_COLORS[RXMath.Mod(colorIndex, Defines.SPLATTER_COLORS.Length)];
    }

    /// <summary>
    /// Returns the splatter texture's height, not that of the label or background.
    /// </summary>
    public float height
    {
        get
        {
            return _splatter.textureRect.height;
        }
    }
}
