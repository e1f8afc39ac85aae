/*
 * Serves as the base for this game's dialogs: it sets the darkening backdrop and animation speed,
 * and gives helpers that build labels, buttons, checkboxes, lines, a header backdrop and a corner
 * close button inside _content. A subclass calls StartContent, adds children, calls EndContent to
 * add and fit the background, adds the close button, and may then call AddScroller. When a
 * scroller exists, stage entry turns on touch input and a per-frame update that moves the dialog
 * by the scroll position while pinning the close button and header near the screen top.
 */
using System;
using UnityEngine;
using RXTween;

public class DialogMmmFingers2 : Dialog, FSingleTouchableInterface, FCapturedTouchableInterface
{
    public DialogMmmFingers2(string dialogId) : base(dialogId)
    {
		animationSpeed = 3.5f;
		
		_darkenColor = RXColor.GetColorFromHex(0x00009E2A);
		_darkenAlpha = 0.75f;
    }
	
	protected void StartContent()
	{
		StartContent(Defines.GUI_SPACING * 2, -Defines.GUI_SPACING * 3, Defines.GUI_SPACING * 3, Defines.GUI_SPACING * 4, Defines.GUI_SPACING * 4);
	}
	
	protected void AddHeader(string text, float maxWidth = float.MaxValue)
	{
		AddHeader(Defines.font, Defines.headerFontSize, text, Defines.headerTextColor, maxWidth);
	}
	
	protected void AddHeaderbackground()
	{
		// Width uses the header spacer's scaled size, so a header shrunk by ResizeHeaderToWidth
		// gets a matching backdrop; it is then sent behind the header.
		_headerBackground = new FSliceSprite("Header", (_headerSpacer.width * _headerSpacer.scale + Defines.GUI_SPACING * 6.0f), _header.height + Defines.GUI_SPACING * 4.0f, 0, 20, 0, 20);
		_headerBackground.x = _headerSpacer.x;
		_headerBackground.y = _headerSpacer.y;
		_content.AddStaticChild(_headerBackground);

		_headerBackground.MoveBehindOtherNode(_headerSpacer);
	}

	protected void ResizeHeaderToWidth(float maxWidth)
	{
		// This only shrinks: a 300-wide header with maxWidth 220 gets scale 220 / 300 ≈ 0.73, and
		// a narrower header keeps its scale.
		if (_headerSpacer.width > maxWidth)
		{
			_headerSpacer.scale = maxWidth / _headerSpacer.width;
		}
	}

	protected void AddDialogBackground()
	{
		AddDialogBackground("Dialog");
	}

	protected NMLabel CreateLabel(string text)
	{
		return CreateLabel(text, Defines.textFontSize);
	}
	
	protected NMLabel CreateLabel(string text, int fontSize)
	{
		NMLabel textLabel = new NMLabel(Defines.font, text, fontSize);
		textLabel.color = Defines.textColor;
		return textLabel;
	}
	
	protected FSprite CreateDummy(float height)
	{
		FSprite dummy = new FSprite("Blank");
		dummy.height = height;
		dummy.alpha = 0.0f;
		
		return dummy;
	}

	protected FSprite AddLine(float length)
	{
		return AddLine(length, _content);
	}
	
	protected FSprite AddLine(float length, FSpacer spacer)
	{
		FSprite line = new FSprite("Line");
		line.width = length;
		spacer.AddChild(line);
		return line;
	}
	
	
	protected NMButton CreateButton(string text)
	{
		return NMButton.CreateWithLabel("Button", Defines.font, Defines.buttonFontSize, Defines.buttonTextColor, text, Defines.buttonTextOffset, true, 10.0f);
	}

	protected NMButton CreateButtonWithBadge(string text, string badgeElementName, float spacing = 10.0f)
	{
		return NMButton.CreateWithLabelAndBadge("Button", Defines.font, Defines.buttonFontSize, Defines.buttonTextColor, text, badgeElementName, Defines.buttonTextOffset, new Vector2(0.0f, 2.0f), spacing);
	}

	protected void AddCornerCloseButton(bool addLeft = true)
	{
		_buttonClose = NMButton.Create("Button_Close");
		_buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(3.0f);
		_buttonClose.data = "Close";
		// Without a background, the button sits 0.8 of its size in from the screen's top corner.
		// With one, it is centered on the background's top corner, on the positive-x side when
		// addLeft is true.
		if (_dialogBackground == null)
		{
			if (addLeft)
			{
				_buttonClose.x = Futile.screen.halfWidth - _buttonClose.sprite.width * 0.8f;
			}
			else
			{
				_buttonClose.x = -Futile.screen.halfWidth + _buttonClose.sprite.width * 0.8f;
			}
			_buttonClose.y = Futile.screen.halfHeight - _buttonClose.sprite.height * 0.8f;
		}
		else
		{
			if (addLeft)
			{
				_buttonClose.x = _dialogBackground.width / 2.0f - _buttonClose.sprite.width / 2.0f;
			}
			else
			{
				_buttonClose.x = -_dialogBackground.width / 2.0f + _buttonClose.sprite.width / 2.0f;
			}
			_buttonClose.y = _dialogBackground.height / 2.0f - _buttonClose.sprite.height / 2.0f;
		}
		
		_content.AddStaticChild(_buttonClose);
	}
	
	protected NMButton CreateCheckBox(string text, int textSize, string elementName, FSpacerType spacerType, FSpacer spacer)
	{
		FSpacer checkboxSpacer = new FSpacer(spacerType, false);
		
		//NMLabel text
		if (text != null && !text.Equals(string.Empty))
		{
			checkboxSpacer.spacing = Defines.GUI_SPACING * 2.0f;
			NMLabel labelText = CreateLabel(text, textSize);
			labelText.color = Defines.textColor;
			checkboxSpacer.AddChild(labelText);
		}
		
		//checkbox
		NMButton button = NMButton.Create(elementName);
		checkboxSpacer.AddChild(button);
		
		checkboxSpacer.UpdatePositions();
		spacer.AddChild(checkboxSpacer);
		return button;
	}
	
	protected NMButton CreateCheckBox(string text, string elementName, FSpacer spacer, int textFontSize)
	{
		FSpacer checkboxSpacer = new FSpacer(FSpacerType.Horizontal, false);
		checkboxSpacer.spacing = Defines.GUI_SPACING * 2.0f;
		//NMLabel text
		if (text != null && !text.Equals(string.Empty))
		{
			NMLabel labelText = CreateLabel(text, textFontSize);
			labelText.color = Defines.textColor;
			checkboxSpacer.AddChild(labelText);
		}
		
		//checkbox
		NMButton button = NMButton.Create(elementName);
		checkboxSpacer.AddChild(button);
		
		checkboxSpacer.UpdatePositions();
		spacer.AddChild(checkboxSpacer);
		return button;
	}

	
	protected void EndContent(DialogModes mode)
	{
		_header.y = Defines.headerOffsetY;
		
		base.EndContent();
		
		// FixedSize adds the background and fits the content plus 2 spacings across and 4 down.
		// Scrolling adds the background unfitted. Any other mode adds none.
		switch (mode)
		{
			case Dialog.DialogModes.FixedSize:
				AddDialogBackground();
				FitToScreen(_content.width + Defines.GUI_SPACING * 2.0f, _content.height + Defines.GUI_SPACING * 4.0f);
				break;
				
			case Dialog.DialogModes.Scrolling:
				AddDialogBackground();
				break;
		}
	}
	
	protected void AddScroller()
	{
		// The scroller is created only when the background is taller than the screen, and the
		// stage handlers test _scroller, so a short dialog gets no touch or update handling. This
		// needs EndContent and AddCornerCloseButton to have run first.
		if (_dialogBackground.height > Futile.screen.height)
		{
			
			_scroller = new RXScroller(
				0.0f,
				Futile.screen.halfHeight - _dialogBackground.height * 0.5f - Defines.GUI_SPACING * 15,
				-Futile.screen.halfHeight + _dialogBackground.height * 0.5f + Defines.GUI_SPACING * 1.5f
                );
			
			// Clamping to boundsMax means the initial float.MaxValue starts the scroller at
			// boundsMax.
			float newPos = _lastScrollPosition;
			newPos = Mathf.Min(newPos, _scroller.boundsMax);
			_scroller.SetPos(newPos);

		}

		_headerBar = new FSprite("Blank");
		_headerBar.color = Color.black;
		_headerBar.alpha = 0.5f;
		_headerBar.width = Futile.screen.width * 1.2f;
		_headerBar.height = _header.height + Defines.GUI_SPACING * 4.0f;
		_headerBar.y = _headerSpacer.y;
		
		_content.AddStaticChild(_headerBar);

		_headerSpacer.MoveToFront();

		// This resting y caps the close button in UpdateScroller.
		_maxButtonCloseY = _buttonClose.y;

	}
	
    public override void HandleAddedToStage()
    {
		if (_scroller != null)
		{
			EnableSingleTouch();
			ListenForUpdate(UpdateScroller);
		}

        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
		if (_scroller != null)
		{
			DisableSingleTouch();
			RemoveListenForUpdate();
		}

        base.HandleRemovedFromStage();
    }


    public void UpdateScroller()
    {
		_scroller.Update();
		
		// Outside Idle, the horizontal position is left to the show or hide animation.
		if (_state == DialogStates.Idle)
		{
			x = 0;
		}

		y = -_scroller.GetPos() - 25.0f;
		
		// This is the screen top minus the header height in dialog-local space, capped at the
		// resting y. diff goes from 0 to 1 over the first 50 units below rest. At 25 units diff is
		// 0.5, so the header sits 9 above the button and the bar alpha is 0.375, if NMMath.Lerp is
		// linear.
		_buttonClose.y = -y + Futile.screen.halfHeight - _header.height;

		_buttonClose.y = Mathf.Min(_buttonClose.y, _maxButtonCloseY);

		float diff = Mathf.Clamp01((_maxButtonCloseY - _buttonClose.y) / 50.0f);

		_headerSpacer.y = NMMath.Lerp(_buttonClose.y + 18.0f, _buttonClose.y, diff);

		_headerBar.y = _buttonClose.y;
		_headerBar.alpha = NMMath.Lerp(0.0f, 0.75f, diff);
	}
	
    /// <summary>
    /// Touch is enabled only when _scroller exists. Only the vertical position drives the drag, and
    /// a cancel ends it like a release.
    /// </summary>
    public bool HandleSingleTouchBegan(FTouch touch)
    {
        _scroller.BeginDrag(touch.position.y);

        return true;
    }

    public void HandleSingleTouchMoved(FTouch touch)
    {
        _scroller.UpdateDrag(touch.position.y);
    }

    public void HandleSingleTouchEnded(FTouch touch)
    {
        _scroller.EndDrag(touch.position.y);
    }

    public void HandleSingleTouchCanceled(FTouch touch)
    {
        HandleSingleTouchEnded(touch);
    }


	/// <summary>
	/// This is static, so one value is shared by every dialog built on this class.
	/// </summary>
	protected static float _lastScrollPosition = float.MaxValue;

	protected RXScroller _scroller;
	protected float _scrollSpeed;
	protected float _scrollStartX;
	protected float _scrollStartY;
	protected float _scrollPreviousY;

	protected float _boundsMin;
	protected float _boundsMax;
	
	protected FSprite _headerBar;
	protected NMButton _buttonClose;

	protected float _maxButtonCloseY;
}
