/*
 * Shows a scrolling list of the game's achievements, one row per achievement with its badge,
 * description and progress. AchievementView builds one row from a LocalAchievement. A finished
 * achievement shows its badge as is, an unfinished one a dimmed badge with a partial radial wipe
 * and a percentage, and a hidden one a dark badge with a question mark and no text.
 * DialogAchievements fills the inherited content column with the completion percentage and a fixed
 * list of rows. It hides the diamond bar's diamond while open and restores it in Hide.
 */
using UnityEngine;
using SwipableViews;

public class AchievementView : FSpacer
{
    private FSprite _badge;
    private FRadialWipeSprite _progress;
    private NMLabel _text;

    public AchievementView(LocalAchievement achievement, float maxWidth, bool hidden) : base(FSpacerType.Horizontal, false)
    {
        marginTop = Defines.GUI_SPACING * 2f;
        marginBottom = Defines.GUI_SPACING * 2f;
        marginLeft = Defines.GUI_SPACING * 2f;
        marginRight = Defines.GUI_SPACING * 2f;
        spacing = Defines.GUI_SPACING;

        // Every row uses the same badge element, falling back to another name when the atlas lacks
        // it; the radial wipe below reuses the chosen name.
        string elementName = "Achievement";
        if (!Futile.atlasManager.DoesContainElementWithName(elementName))
        {
            Debug.Log("WARNING: Unknown achievement image: " + elementName);
            elementName = "Achievements";
        }

        _badge = new FSprite(elementName);
        AddChild(_badge);

        string text = LocalAchievements.instance.GetAchievementText(achievement.achievementId);
        if (hidden)
        {
            text = "";
        }
        _text = new NMLabel(Defines.font, text, Defines.textFontSizeSmall);            
        // Example: maxWidth 600, badge 80, spacing 10 gives a wrap width of 600 - 80 - 30 = 490.
        Effects.WrapToFitWidth(_text, maxWidth - _badge.width - Defines.GUI_SPACING * 3f);
        _text.color = Defines.textColor;
        _text.lineSpacing = Defines.lineSpacing;
        // Unfinished achievements have their text faded.
        if (achievement.percentageReported < 100f)
        {
            _text.alpha = 0.7f;
        }

        // Force left align because otherwise it uses the Spanish setting to determine the text alignment.
        _text.textAlignment = TextAlignment.Left;
        AddChild(_text);

        // After layout the row is widened to maxWidth, and the badge and text are then placed by
        // hand from its left edge.
        UpdatePositions();
        this.width = maxWidth;

        // Example: width 600, badge 80, spacing 10 gives badge x = -300 + 40 + 10 = -250; a
        // 400-wide text then gets x = -250 + 40 + 200 + 10 = 0.
        _badge.x = -this.width * 0.5f + _badge.width * 0.5f + Defines.GUI_SPACING;
        _text.x = _badge.x + _badge.width * 0.5f + _text.width * 0.5f + Defines.GUI_SPACING;

        // The shadow matches the final row size and goes behind every other child.
        FSliceSprite shadow = new FSliceSprite("Shadow", maxWidth, this.height, 10f, 10f, 10f, 10f);
        shadow.color = Color.black;
        shadow.alpha = 0.25f;
        AddStaticChild(shadow);
        shadow.MoveToBack();

        // When the badge is taller than the text, the text is raised toward the top of the badge.
        // Example: badge 80, text 40, spacing 10 gives y = 20 - 10 = 10.
        if (_badge.height > _text.height)
        {
            _text.y = (_badge.height - _text.height) * 0.5f - Defines.GUI_SPACING;
        }

        // Hidden takes precedence over progress, so a hidden row shows no percentage.
        if (hidden)
        {
            _badge.color = Color.black;
            _badge.alpha = 0.25f;
            NMLabel question = new NMLabel(Defines.font, "?", Defines.textFontSizeSmall);
            question.x = _badge.x;
            question.y = _badge.y;
            AddStaticChild(question);
        }
        else if (achievement.percentageReported < 100f)
        {
            _badge.color = Color.black;
            _badge.alpha = 0.25f;
            // Example: 37.8 percent gives a wipe fraction of 0.378 and the label 37%, because the
            // value is floored before formatting.
            float progress = achievement.percentageReported / 100f;
            _progress = new FRadialWipeSprite(elementName, true, 0f, progress);
            _progress.alpha = 0.6f;
            _progress.x = _badge.x;
            _progress.y = _badge.y;
            AddStaticChild(_progress);

            string percentageText = (Mathf.Floor(achievement.percentageReported)).ToString("N0") + "%";
            NMLabel percentageLabel = new NMLabel(Defines.font, percentageText, Defines.textFontSizeSmall);
            percentageLabel.x = _badge.x;
            percentageLabel.y = _badge.y;
            AddStaticChild(percentageLabel);
        }
    }
}

public class DialogAchievements : DialogMmmFingers2
{
    public DialogAchievements() : base("DialogAchievements")
    {
        // Hidden here and shown again in Hide.
        DiamondBar.instance.HideDiamond();

        // Show therefore builds the darkener as a plain sprite, not a button.
        _darkenConsumesClicks = false;

        StartContent();
        AddHeader(TextManager.GetInstance().GetText("ACHIEVEMENTS"), float.MaxValue);
        AddDummy(5f);

        string completionString = string.Format(TextManager.GetInstance().GetText("GAME_COMPLETION"), LocalAchievements.instance.CalcCompletion().ToString("N1"));
        NMLabel percentageLabel = CreateLabel(completionString);
        _content.AddChild(percentageLabel);

        // Rows are inset by four spacings on each side of the screen width.
        float lineWidth = Futile.screen.width - Defines.GUI_SPACING * 8f;
        // Rows appear in this order. None is passed as hidden, so every row shows its text.
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_5_games);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Bronze_start);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Silver_start);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Gold_start);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Diamond_start);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Bronze_100);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Silver_100);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Gold_100);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Diamond_100);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Hundred_bites);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Shiny_dozen);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Gold_set);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Triple_diamond);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Straight);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Pro);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Master);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_100_diamonds);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_1000_diamonds);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_10000_diamonds);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Trails);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Easy_challenges);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Hard_challenges);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Speed_challenges);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_7_day_streak);
        AddAchievementToSpacer(_content, lineWidth, Achievements.MmmFingers2_Two_fifty_k);

        AddDummy(5f);

        EndContent(DialogModes.Scrolling);
        AddCornerCloseButton(true);
        _buttonClose.x -= Defines.GUI_SPACING;

        AddHeaderbackground();
        AddScroller();

        // The header and close button are brought forward after the header background and scroller
        // are added, so they stay drawn above them.
        _header.MoveToFront();
        _buttonClose.MoveToFront();
    }

    /// <summary>
    /// Looks up the stored state of one achievement and appends a row for it to the given spacer.
    /// </summary>
    private void AddAchievementToSpacer(FSpacer spacer, float lineWidth, Achievements achievementId, bool hidden = false)
    {
        LocalAchievement achievement = LocalAchievements.instance.GetAchievement(achievementId);
        AchievementView achievementView = new AchievementView(achievement, lineWidth, hidden);
        spacer.AddChild(achievementView);
    }

    /// <summary>
    /// The close handler is attached only while the dialog is on stage, matching the base class's
    /// update subscription.
    /// </summary>
    public override void HandleAddedToStage()
    {
        _buttonClose.SignalRelease += HandleButtonRelease;

        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
        _buttonClose.SignalRelease -= HandleButtonRelease;

        base.HandleRemovedFromStage();
    }

    public override void Hide(DialogAnimations animation)
    {
        // Restores the diamond that was hidden in the constructor, whether the close button or
        // the back action closes the dialog.
        DiamondBar.instance.ShowDiamond(1000000f, 0f);
        base.Hide(animation);
    }

    /// <summary>
    /// Hides by sliding right, then records the button's data and the current scroll position. The
    /// handler then detaches itself, so a second release does nothing. Removing it again in
    /// HandleRemovedFromStage does no harm, because removing a handler that is not attached leaves
    /// a C# event unchanged.
    /// </summary>
    void HandleButtonRelease(FButton button)
    {
        if (button == _buttonClose)
        {
            Hide(DialogAnimations.SlideRight);
            _lastPressedButtonData = button.data;
            if (_scroller != null)
            {
                _lastScrollPosition = _scroller.GetPos();
            }
            _buttonClose.SignalRelease -= HandleButtonRelease;
        }
    }
}
