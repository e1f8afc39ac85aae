/*
 * Builds a settings dialog whose buttons erase all saved progress after a yes/no confirmation,
 * toggle the demo hand and screenshot mode flags on Core, open the Heyzap mediation test suite,
 * and unlock every trail or challenge. The constructor stacks the buttons in one vertical spacer,
 * widens them to the widest one, and sizes the dialog before adding the close button and header
 * backdrop. One handler tells the buttons apart by reference and reports most results through
 * MessageBar.
 */
using System;
using UnityEngine;
using RXTween;

public class DialogSecretSettings : DialogMmmFingers2
{
    public DialogSecretSettings() : base("DialogSecretSettings")
    {
		StartContent();
		AddHeader("Settings", 220.0f);		
		AddDummy(1.0f);

		FSpacer buttonSpacer = new FSpacer(FSpacerType.Vertical, false);
        buttonSpacer.marginTop = Defines.GUI_SPACING;
        buttonSpacer.spacing = Defines.GUI_SPACING * 2;
		_content.AddChild(buttonSpacer);

		_buttonReset = CreateButton(TextManager.GetInstance().GetText("RESET"));
		buttonSpacer.AddChild(_buttonReset);
		// _maxWidth tracks the widest button as each is created; the UpdateWidth calls below then
		// give all six that width.
		_maxWidth = Mathf.Max(_maxWidth, _buttonReset.sprite.width);
		
		_buttonDemoHand = CreateButton("Demo hand");
		buttonSpacer.AddChild(_buttonDemoHand);
		_maxWidth = Mathf.Max(_maxWidth, _buttonDemoHand.sprite.width);

		_buttonScreenshots = CreateButton("Screenshots");
		buttonSpacer.AddChild(_buttonScreenshots);
		_maxWidth = Mathf.Max(_maxWidth, _buttonScreenshots.sprite.width);

		_buttonHeyzap = CreateButton("HeyZap");
		buttonSpacer.AddChild(_buttonHeyzap);
		_maxWidth = Mathf.Max(_maxWidth, _buttonHeyzap.sprite.width);

		// The divider gets a placeholder length of 50 for layout and is resized after EndContent,
		// once the final content width is known.
		FSprite line = AddLine(50.0f, buttonSpacer);

		NMLabel unlockLabel = new NMLabel(Defines.font, "Unlock:", Defines.textFontSize);
        unlockLabel.color = Defines.textColor;
		buttonSpacer.AddChild(unlockLabel);

		_buttonTrails = CreateButton("Trails");
		buttonSpacer.AddChild(_buttonTrails);
		_maxWidth = Mathf.Max(_maxWidth, _buttonTrails.sprite.width);

		_buttonChallenges = CreateButton("Challenges");
		buttonSpacer.AddChild(_buttonChallenges);
		_maxWidth = Mathf.Max(_maxWidth, _buttonChallenges.sprite.width);

		_buttonReset.UpdateWidth(_maxWidth);
		_buttonDemoHand.UpdateWidth(_maxWidth);
		_buttonScreenshots.UpdateWidth(_maxWidth);
		_buttonHeyzap.UpdateWidth(_maxWidth);
		_buttonTrails.UpdateWidth(_maxWidth);
		_buttonChallenges.UpdateWidth(_maxWidth);
		
		buttonSpacer.UpdatePositions();
				
	    EndContent(DialogModes.FixedSize);
		
		AddCornerCloseButton();

		// This spans the content width less four spacings on each side.
		line.width = _content.width - Defines.GUI_SPACING * 8.0f;

		AddHeaderbackground();
	}

    public override void HandleAddedToStage()
    {
        _buttonReset.SignalRelease += HandleButtonRelease;
        _buttonDemoHand.SignalRelease += HandleButtonRelease;
        _buttonScreenshots.SignalRelease += HandleButtonRelease;
        _buttonHeyzap.SignalRelease += HandleButtonRelease;
        _buttonTrails.SignalRelease += HandleButtonRelease;
        _buttonChallenges.SignalRelease += HandleButtonRelease;
		_buttonClose.SignalRelease += HandleButtonRelease;

        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
		// The six action buttons are detached here, while the close button's handler detaches
		// itself when pressed.
		_buttonReset.SignalRelease -= HandleButtonRelease;
        _buttonDemoHand.SignalRelease -= HandleButtonRelease;
        _buttonScreenshots.SignalRelease -= HandleButtonRelease;
		_buttonHeyzap.SignalRelease -= HandleButtonRelease;
        _buttonTrails.SignalRelease -= HandleButtonRelease;
        _buttonChallenges.SignalRelease -= HandleButtonRelease;

        base.HandleRemovedFromStage();
    }

	private void HandleButtonRelease(FButton button)
	{
		if (button == _buttonReset)
		{
			// The confirmation is shown as a child of this dialog. Its DialogClosed callback
			// resets every listed store only when the pressed data is "Yes", and removes the
			// confirmation either way.
			Dialog confirmDialog = new DialogYesNo(TextManager.GetInstance().GetText("RESET_HEADER"), TextManager.GetInstance().GetText("RESET_ARE_YOU_SURE"), TextManager.GetInstance().GetText("YES"), TextManager.GetInstance().GetText("NO"));
			confirmDialog.Show(DialogAnimations.SlideDown);
			AddChild(confirmDialog);
			confirmDialog.DialogClosed += delegate(Dialog dialog)
			{
	        	if ("Yes".Equals(confirmDialog.lastPressedButtonData))
				{
					RateManager.instance.Reset();
					Stats.instance.Reset();
					Settings.instance.Reset();
					FreeGiftManager.instance.Reset();
					DailyChallangeMananger.instance.Reset();
					ChallengesData.instance.Reset();
					TrailData.instance.Reset();
					Splatters.instance.Reset();
					LocalAchievements.instance.Reset();							
				}
				dialog.RemoveFromContainer();
			};
			
		}
		else if (button == _buttonDemoHand)
		{
			// Each toggle flips the Core flag, removes the current message and queues one naming
			// the new state.
			Core.showDemoHand = !Core.showDemoHand;
			MessageBar.instance.RemoveMessage();
			if (Core.showDemoHand)
			{
				MessageBar.instance.AddMessageToQueue("Demo hand", "Enabled", "Achievement", 1.0f, 3.0f);
			}
			else
			{
				MessageBar.instance.AddMessageToQueue("Demo hand", "Disabled", "Achievement", 1.0f, 3.0f);
			}
		}
		else if (button == _buttonScreenshots)
		{
			Core.screenshotMode = !Core.screenshotMode;
			MessageBar.instance.RemoveMessage();
			if (Core.screenshotMode)
			{
				MessageBar.instance.AddMessageToQueue("Screenshot mode", "Enabled", "Achievement", 1.0f, 3.0f);
			}
			else
			{
				MessageBar.instance.AddMessageToQueue("Screenshot mode", "Disabled", "Achievement", 1.0f, 3.0f);
			}
		}
		else if (button == _buttonHeyzap)
		{
			Heyzap.HeyzapAds.ShowMediationTestSuite();
		}
		else if (button == _buttonTrails)
		{
			//Unlock all
			TrailData.instance.UnlockAllTrails();
			MessageBar.instance.AddMessageToQueue("Unlocked!", "All trails unlocked", "Achievement", 1.0f, 3.0f);
		}
		else if (button == _buttonChallenges)
		{
			//Unlock all
			ChallengesData.instance.UnlockAllChallenges();
			MessageBar.instance.AddMessageToQueue("Unlocked!", "All challenges unlocked", "Achievement", 1.0f, 3.0f);
		}
		else if (button == _buttonClose)
		{
			Hide(DialogAnimations.SlideUp);
			// This keeps the "Close" data as the last pressed data, then detaches the handler so
			// later taps on the close button no longer reach it.
			_lastPressedButtonData = button.data;
			if (_buttonClose != null)
			{
				_buttonClose.SignalRelease -= HandleButtonRelease;
			}
		}
	}

	private float _maxWidth;

	private NMButton _buttonReset;
	private NMButton _buttonDemoHand;
	private NMButton _buttonScreenshots;
	private NMButton _buttonHeyzap;
	private NMButton _buttonTrails;
	private NMButton _buttonChallenges;
}
