using System;
using UnityEngine;

/// <summary>
/// A calendar button showing the day of its date. Greyed out it shows the off element. It can shine
/// and pop up a speech bubble with a message beside it.
/// </summary>
public class ButtonDate : ButtonShine
{
	public DateTime date;
	public DailyChallengeData challengeData;

	private string _upElementName;
	private string _offElementName;
	private NMLabel _labelDay;

	private FSpacer _message;
	private float _messageDelay;
	private float _messageShowTime;

	/// <summary>
	/// small (the row of dates in the daily challenge dialog) gives the day a smaller font.
	/// </summary>
	public ButtonDate(string upElementName, string offElementName, bool small) : base(upElementName)
	{
		_upElementName = upElementName;
		_offElementName = offElementName;

		_labelDay = new NMLabel(Defines.font, string.Empty, small ? Defines.textFontSizeSmall : Defines.textFontSize);
		_labelDay.color = Defines.textColor;

		content = new FSpacer(FSpacerType.Horizontal, false);
		content.AddChild(_labelDay);
		content.UpdatePositions();
		// The day sits in the body of the calendar, below its top band.
		content.y = -5.0f;
		AddChild(content);
	}

	public void SetDay(int day)
	{
		_labelDay.text = day.ToString();
		content.UpdatePositions();
	}

	public void SetEnabled(bool enabled)
	{
		_sprite.SetElementByName(enabled ? _upElementName : _offElementName);
		_labelDay.alpha = enabled ? 1.0f : 0.5f;
	}

	/// <summary>
	/// After delay the bubble pops up right of the button, stays for showTime and pops away again.
	/// </summary>
	public void ShowMessage(string message, float delay, float showTime)
	{
		HideMessage();

		_message = new FSpacer(FSpacerType.Horizontal, false);
		_message.marginLeft = Defines.GUI_SPACING * 2.0f;
		_message.marginRight = Defines.GUI_SPACING * 2.0f;
		_message.marginTop = Defines.GUI_SPACING;
		_message.marginBottom = Defines.GUI_SPACING;

		NMLabel label = new NMLabel(Defines.font, message, Defines.textFontSizeSmall);
		label.color = Defines.messageColor;
		_message.AddChild(label);
		_message.UpdatePositions();

		FSliceSprite background = new FSliceSprite("Shadow", _message.width, _message.height, 5.0f, 5.0f, 5.0f, 5.0f);
		background.color = Color.black;
		background.alpha = 0.6f;
		_message.AddStaticChild(background);
		background.MoveToBack();

		_message.x = _sprite.width * 0.5f + Defines.GUI_SPACING * 2.0f + _message.width * 0.5f;
		_message.scale = 0.0f;
		AddChild(_message);

		_messageDelay = delay;
		_messageShowTime = showTime;
	}

	public void HideMessage()
	{
		if (_message != null)
		{
			_message.RemoveFromContainer();
			_message = null;
		}
	}

	protected override void HandleUpdateScale()
	{
		base.HandleUpdateScale();

		if (_message != null)
		{
			if (_messageDelay > 0.0f)
			{
				_messageDelay -= Core.time;
			}
			else if (_messageShowTime > 0.0f)
			{
				_messageShowTime -= Core.time;
				_message.scale = NMMath.Merge(_message.scale, 1.0f, 5.0f * Core.time);
			}
			else
			{
				_message.scale = NMMath.Merge(_message.scale, 0.0f, 5.0f * Core.time);
				if (_message.scale <= 0.0f)
				{
					HideMessage();
				}
			}
		}
	}
}
