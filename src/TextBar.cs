/*
 * Shows a tilted banner with an optional badge, a header and optional body text. After a delay it
 * spends 0.5 time units growing a translucent background while the text slides in from the left,
 * then waits in Idle until Hide is called. It then slides the text out to the right while the
 * background collapses, and removes itself from its container. _progress is a countdown while in
 * Waiting and a 0-to-1 fraction while in Showing and Hiding.
 */
using System;
using UnityEngine;

public enum TextBarStates
{
	Waiting,
	Showing,
	Idle,
	Hiding,
	Done
}

public class TextBar : FSpacer
{
	private FSliceSprite _background;

	private FSpacer _textSpacer;

	private NMLabel _labelHeader;

	private NMLabel _labelText;

	private FSprite _badge;

	private float _backgroundStartHeight;

	private float _backgroundEndHeight;

	private float _textStartX;

	private float _textX;

	private float _textEndX;

	private TextBarStates _state;

	private float _progress;

	public TextBar(string header, string text, string badgeElement, Color backgroundColor, Color textColor, float delay)
		: base(FSpacerType.Vertical)
	{
		_background = new FSliceSprite("Bar", Futile.screen.width, 100f, 10f, 10f, 10f, 10f);
		_background.color = backgroundColor;
		AddStaticChild(_background);
		_textSpacer = new FSpacer(FSpacerType.Vertical);
		_textSpacer.marginTop = Defines.GUI_SPACING;
		_textSpacer.marginBottom = Defines.GUI_SPACING;
		_textSpacer.spacing = 5f;
		AddStaticChild(_textSpacer);
		FSpacer headerSpacer = new FSpacer(FSpacerType.Horizontal);
		headerSpacer.spacing = Defines.GUI_SPACING;
		headerSpacer.marginBottom = Defines.GUI_SPACING;
		// A null badge element or null text simply leaves that piece out of the layout.
		if (badgeElement != null)
		{
			_badge = new FSprite(badgeElement);
			headerSpacer.AddChild(_badge);
		}
		_labelHeader = new NMLabel(Defines.font, header, Defines.textFontSize);
		_labelHeader.color = textColor;
		headerSpacer.AddChild(_labelHeader);
		headerSpacer.UpdatePositions();
		_textSpacer.AddChild(headerSpacer);
		if (text != null)
		{
			_labelText = new NMLabel(Defines.font, text, Defines.textFontSizeBig);
			_labelText.color = textColor;
			_textSpacer.AddChild(_labelText);
		}
		_textSpacer.UpdatePositions();
		_backgroundStartHeight = 0.7f;
		_backgroundEndHeight = _textSpacer.height;
		_textStartX = -Futile.screen.width;
		_textX = 0f;
		_textEndX = Futile.screen.width;
		// The background is set to twice Core.gameWidth wide with zero height and alpha, so
		// nothing is visible until Showing starts.
		_background.width = Core.gameWidth * 2f;
		_background.height = 0f;
		_background.alpha = 0f;
		_textSpacer.x = -Futile.screen.width;
		UpdatePositions();
		width = _background.width;
		height = _textSpacer.height;
		_state = TextBarStates.Waiting;
		_progress = delay;
		// Each bar gets its own random tilt from NMRandom.Range(-5, 5).
		rotation = NMRandom.Range(-5, 5);
		ListenForUpdate(Update);
	}

	public void Hide()
	{
		// Hiding before the delay ends skips straight to Done, so the bar never appears.
		if (_state == TextBarStates.Waiting)
		{
			_state = TextBarStates.Done;
		}
		else
		{
			// Hiding starts from the current height and text x, so a Hide called during Showing
			// continues from where the bar is, and the background shrinks down to 0.5.
			_backgroundStartHeight = 0.5f;
			_backgroundEndHeight = _background.height;
			_textX = _textSpacer.x;
			_state = TextBarStates.Hiding;
			_progress = 0f;
		}
	}

	public void Update()
	{
		switch (_state)
		{
		case TextBarStates.Waiting:
			_progress -= Core.time;
			if (_progress <= 0f)
			{
				_state = TextBarStates.Showing;
				_progress = 0f;
			}
			break;
		case TextBarStates.Showing:
			_progress += Core.time * 2f;
			// Out-back easing overshoots, so height and text x briefly pass their targets before
			// settling.
			_background.height = NMMath.Lerp_ease(_backgroundStartHeight, _backgroundEndHeight, _progress, EaseMethods.easeMethodOutBack);
			_background.alpha = NMMath.Lerp_ease(0f, 0.35f, _progress, EaseMethods.easeMethodLinear);
			_textSpacer.x = NMMath.Lerp_ease(_textStartX, _textX, _progress, EaseMethods.easeMethodOutBack);
			if (_progress >= 1f)
			{
				_state = TextBarStates.Idle;
				_progress = 0f;
			}
			break;
		case TextBarStates.Idle:
			break;
		case TextBarStates.Hiding:
			_progress += Core.time * 2f;
			_background.height = NMMath.Lerp_ease(_backgroundEndHeight, _backgroundStartHeight, _progress, EaseMethods.easeMethodInBack);
			_background.alpha = NMMath.Lerp_ease(0.35f, 0f, _progress, EaseMethods.easeMethodLinear);
			_textSpacer.x = NMMath.Lerp_ease(_textX, _textEndX, _progress, EaseMethods.easeMethodInBack);
			if (_progress >= 1f)
			{
				_state = TextBarStates.Done;
				_progress = 0f;
			}
			break;
		case TextBarStates.Done:
			// RemoveFromContainer is called on every update that finds the bar in Done.
			RemoveFromContainer();
			break;
		}
	}
}
