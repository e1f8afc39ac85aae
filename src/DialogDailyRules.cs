/*
 * Shows the daily challenge rules as four numbered localized texts followed by a closing line,
 * with an optional checkbox that toggles and saves the player's choice to skip these rules. The
 * constructor builds the layout, the stage handlers subscribe the close and checkbox buttons, and
 * HandleButtonRelease either hides the dialog or flips the setting and redraws the checkbox.
 */
using UnityEngine;

public class DialogDailyRules : DialogMmmFingers2
{
    NMButton _buttonDontShowAgain;

    public DialogDailyRules(bool addDontShowAgainCheckbox)
        : base("DialogDailyRules")
    {
        StartContent();

        AddHeader(TextManager.GetInstance().GetText("DAILY_CHALLENGE"), 200f);
        AddDummy(5);

        FSprite line = null;

        // Keys run from DAILY_CHALLENGE_RULES_1 to DAILY_CHALLENGE_RULES_4; a separator line
        // follows only the first rule.
        for (int i = 1; i < 5; ++i)
        {
            NMLabel rule = CreateLabel(TextManager.GetInstance().GetText("DAILY_CHALLENGE_RULES_" + i));

            rule.lineSpacing = Defines.lineSpacing;
            rule.FitToWidth(Defines.CLIPPED_GUI_WIDTH - _content.marginLeft - _content.marginRight);
            _content.AddChild(rule);
           
            if (i == 1)
            {
                line = AddLine(100);
            }
        }

        NMLabel haveFun = CreateLabel(TextManager.GetInstance().GetText("DAILY_CHALLENGE_HAVE_FUN"));
        haveFun.lineSpacing = Defines.lineSpacing;
        haveFun.FitToWidth(Defines.CLIPPED_GUI_WIDTH - _content.marginLeft - _content.marginRight);
        _content.AddChild(haveFun);
        
        FSprite lineB = null;

        if (addDontShowAgainCheckbox)
        {
            lineB = AddLine(100);

            _buttonDontShowAgain = CreateCheckBox(TextManager.GetInstance().GetText("DAILY_CHALLENGE_DONT_SHOW_AGAIN"), "Checkbox_On", _content, Defines.textFontSizeSmall);
            // Draws the checkbox from the saved setting rather than from the sprite passed to
            // CreateCheckBox.
            UpdateDontShowThisAgain();
        }

        EndContent(DialogModes.FixedSize);
        AddCornerCloseButton();

        AddHeaderbackground();

        // Separator widths are set after EndContent, once the content width is known.
        if (line != null)
        {
            line.width = _content.width - Defines.GUI_SPACING * 8;
        }

        if (lineB != null)
        {
            lineB.width = _content.width - Defines.GUI_SPACING * 8;
        }
    }

	public override void HandleAddedToStage()
	{
        _buttonClose.SignalRelease += HandleButtonRelease;

        if (_buttonDontShowAgain != null)
        {
            _buttonDontShowAgain.SignalRelease += HandleButtonRelease;
        }

        base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage()
	{
		_buttonClose.SignalRelease -= HandleButtonRelease;

        if (_buttonDontShowAgain != null)
        {
            _buttonDontShowAgain.SignalRelease -= HandleButtonRelease;
        }

		base.HandleRemovedFromStage();
    }

    void UpdateDontShowThisAgain()
    {
        if (Settings.instance.dontShowDailyChallengeRules)
        {
            _buttonDontShowAgain.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
        }
        else
        {
            _buttonDontShowAgain.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
        }
    }

    void HandleButtonRelease(FButton button)
    {
        if (button == _buttonClose)
        {
            Hide(DialogAnimations.SlideUp);
            _lastPressedButtonData = button.data;

            // Unsubscribes here as well; removing it again in HandleRemovedFromStage has no effect
            // on a C# delegate.
            if (_buttonClose != null)
            {
                _buttonClose.SignalRelease -= HandleButtonRelease;
            }
        }
        else if (button == _buttonDontShowAgain)
        {
            // Saved immediately, so DialogDailyChallenge.Opened sees the new choice the next time
            // it runs.
            Settings.instance.dontShowDailyChallengeRules = !Settings.instance.dontShowDailyChallengeRules;
            Settings.instance.Save();
            
            UpdateDontShowThisAgain();
        }
    }
}
