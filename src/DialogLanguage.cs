/*
 * Builds a language picker dialog. The constructor lays out a header, then one button per entry of
 * TextManager.languages in rows of two, all stretched to the widest button, then sizes the dialog
 * and adds the close button and header backdrop. Handlers are attached only while the dialog is on
 * stage. Pressing a language other than the active one saves it and redraws the header in that
 * language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RXTween;

public class DialogLanguage : DialogMmmFingers2
{
    public DialogLanguage() : base("DialogLanguage")
    {						
		StartContent();
		_content.spacing = Defines.GUI_SPACING * 2.0f;
		_content.marginTop = -Defines.GUI_SPACING * 2.0f;
		_content.marginBottom = Defines.GUI_SPACING * 4;
		
		_content.marginLeft = Defines.GUI_SPACING * 3;
		_content.marginRight = Defines.GUI_SPACING * 3;
		
		AddHeader(TextManager.GetInstance().GetText("LANGUAGE"));
		
		FSprite dummy = AddDummy(1.0f);
        dummy.width = 220.0f;	

		_buttonSpacer = new FSpacer(FSpacerType.Vertical, false);
		_buttonSpacer.spacing = Defines.GUI_SPACING * 1.0f;
		_content.AddChild(_buttonSpacer);

		CreateLanguageButtons();

		_buttonSpacer.UpdatePositions();
				
	    // FixedSize creates the dialog background, and AddCornerCloseButton reads it to place the
	    // button, so this call must come first.
	    EndContent(DialogModes.FixedSize);
	
		AddCornerCloseButton();
		
		AddHeaderbackground();
	}

    public override void HandleAddedToStage()
    {
		// The buttons exist since the constructor, but their handlers are attached here and
		// removed on leaving the stage.
		_buttonClose.SignalRelease += HandleButtonRelease;
		foreach (NMButton button in _buttons)
		{
			button.SignalRelease += HandleButtonRelease;
		}
		
        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
		_buttonClose.SignalRelease -= HandleButtonRelease;
		foreach (NMButton button in _buttons)
		{
			button.SignalRelease -= HandleButtonRelease;
		}

        base.HandleRemovedFromStage();
    }


    private void CreateLanguageButtons()
	{
		// posCounter counts buttons in the current row, and a new row spacer starts after every
		// second button: five languages give rows of 2, 2 and 1, and four give 2, 2 and a trailing
		// empty row.
		_maxWidth = 0.0f;

		List<FSpacer> spacerList = new List<FSpacer>();
		int posCounter = 0;
		FSpacer spacer = new FSpacer(FSpacerType.Horizontal, false);
		spacer.spacing = Defines.GUI_SPACING * 2.0f;
		spacerList.Add(spacer);
		_buttonSpacer.AddChild(spacer);
		
		for (int index = 0; index < TextManager.languages.Length; ++index)
		{
			NMButton button = NMButton.CreateWithLabel("Button", Defines.font, 170, Defines.buttonTextColor, TextManager.languageNames[index], Defines.buttonTextOffset, true, 5.0f);
			button.data = TextManager.languages[index];
			_maxWidth = Mathf.Max(_maxWidth, button.sprite.width);
			spacer.AddChild(button);
			spacer.UpdatePositions();
			_buttons.Add(button);
			posCounter++;
			if (posCounter >= 2)
			{
				posCounter = 0;
				spacer = new FSpacer(FSpacerType.Horizontal, false);
				spacer.spacing = Defines.GUI_SPACING * 2.0f;
				spacerList.Add(spacer);
				_buttonSpacer.AddChild(spacer);
			}
		}

		// All buttons take _maxWidth, and each row is laid out again because the per-button
		// UpdatePositions above used the old widths.
		foreach (NMButton button in _buttons)
		{
			button.UpdateWidth(_maxWidth);
		}
		foreach (FSpacer rowSpacer in spacerList)
		{
			rowSpacer.UpdatePositions();
		}

	}

	private void RefreshLanguage()
	{
		// A new language changes the header's length, so the backdrop width is recomputed with
		// AddHeaderbackground's formula and the close button is put back at the background's
		// positive-x edge.
		_header.text = TextManager.GetInstance().GetText("LANGUAGE");
        _header.y = Defines.headerOffsetY;
		_headerSpacer.UpdatePositions();
			
		_headerBackground.width = (_headerSpacer.width * _headerSpacer.scale + Defines.GUI_SPACING * 6.0f);
		
		_buttonClose.x = _dialogBackground.width / 2.0f - _buttonClose.sprite.width / 2.0f;

	}

	private void HandleButtonRelease(FButton button)
	{
		if (button == _buttonClose)
		{
			Hide(DialogAnimations.SlideUp);
			
			_lastPressedButtonData = button.data;
			if (_buttonClose != null)
			{
				_buttonClose.SignalRelease -= HandleButtonRelease;
			}
		}
		else
		{
			// check language
			string newLanguage = (string)button.data;
			// Pressing the active language does nothing; otherwise the code in data is saved
			// before the text tables and Defines switch to it.
			if (!TextManager.GetInstance().language.Equals(newLanguage))
			{
				Settings.instance.language = newLanguage;
				Settings.instance.Save();
				TextManager.GetInstance().LoadLanguage(Settings.instance.language);
				Defines.SetupLanguage(Settings.instance.language);
				RefreshLanguage();
			}
		}

	}

	private float _maxWidth;

	private FSpacer _buttonSpacer;
	private List<NMButton> _buttons = new List<NMButton>();

}
