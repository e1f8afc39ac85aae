/*
 * Shows an ad-to-unlock prompt with a text, a Watch button and a corner close button. Either
 * button hides the dialog and stores its data in _lastPressedButtonData; Watch carries "Watch",
 * which lets a caller tell it from close.
 */
using UnityEngine;

public class DialogUnlockChallenge : DialogMmmFingers2 
{
	private NMButton _buttonWatch;

	private NMLabel _text;
	
	public DialogUnlockChallenge() : base("DialogUnlockChallenge")
	{
		StartContent();
		
		AddHeader(TextManager.GetInstance().GetText("WATCH_AD_TO_UNLOCK_HEADER"),160);
		
		AddDummy(1);
		
		_text = CreateLabel(TextManager.GetInstance().GetText("WATCH_AD_TO_UNLOCK_TEXT"));
		_text.lineSpacing = Defines.lineSpacing;
		_text.FitToWidth((Defines.CLIPPED_GUI_WIDTH) - _content.marginLeft - _content.marginRight,-1);
		_content.AddChild(_text);
		
		_buttonWatch = CreateButtonWithBadge(TextManager.GetInstance().GetText("WATCH"),"Watch",10);
		
		// This string is what the handler records when Watch is pressed.
		_buttonWatch.data = "Watch";
		
		_content.AddChild(_buttonWatch);
		
		EndContent(DialogModes.FixedSize);
		
		AddCornerCloseButton(true);
		
		AddHeaderbackground();
	}
	
	public override void HandleAddedToStage ()
	{		
		_buttonClose.SignalRelease += HandleButtonRelease;
		_buttonWatch.SignalRelease += HandleButtonRelease;
		
		base.HandleAddedToStage ();
	}
	
	public override void HandleRemovedFromStage ()
	{
		// Removing handlers that a tap already removed is harmless, because removing an absent
		// handler from a C# delegate does nothing.
		_buttonClose.SignalRelease -= HandleButtonRelease;
		_buttonWatch.SignalRelease -= HandleButtonRelease;
		
		base.HandleRemovedFromStage ();
	}

	private void HandleButtonRelease(FButton button)
	{
		Hide(DialogAnimations.SlideUp);
		_lastPressedButtonData = button.data;
		
		// Unsubscribing close and Watch stops repeated taps during the hide animation.
		if(_buttonClose != null)
		{
			_buttonClose.SignalRelease -= HandleButtonRelease;
		}
		_buttonWatch.SignalRelease -= HandleButtonRelease;
	}
}
