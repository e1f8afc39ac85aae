/// <summary>
/// Credits: a header, then for each credit a role line and a name line, and the web address at
/// the end. Opened from the settings dialog, which removes it once it is closed.
/// </summary>
public class DialogCredits : DialogMmmFingers2
{
	private const int _creditCount = 4;

	public DialogCredits() : base("DialogCredits")
	{
		StartContent();

		AddHeader(TextManager.GetInstance().GetText("CREDITS"), 220);

		AddDummy(1);

		FSpacer creditsSpacer = new FSpacer(FSpacerType.Vertical, false);
		creditsSpacer.spacing = Defines.creditsSpacing;

		for (int i = 1; i <= _creditCount; ++i)
		{
			FSpacer creditSpacer = new FSpacer(FSpacerType.Vertical, false);
			creditSpacer.spacing = Defines.creditsSubSpacing;

			NMLabel role = CreateLabel(TextManager.GetInstance().GetText("CREDITS_ROLE_" + i), Defines.textFontSizeSmall);
			role.color = Defines.CREDIT_TEXT_COLOR;
			creditSpacer.AddChild(role);

			NMLabel name = CreateLabel(TextManager.GetInstance().GetText("CREDITS_NAME_" + i));
			creditSpacer.AddChild(name);

			creditSpacer.UpdatePositions();
			creditsSpacer.AddChild(creditSpacer);
		}

		creditsSpacer.UpdatePositions();
		_content.AddChild(creditsSpacer);

		FSprite line = AddLine(100);

		NMLabel url = CreateLabel(TextManager.GetInstance().GetText("CREDITS_URL"), Defines.textFontSizeSmall);
		url.color = Defines.URL_TEXT_COLOR;
		_content.AddChild(url);

		EndContent(DialogModes.FixedSize);
		AddCornerCloseButton(true);

		AddHeaderbackground();

		// The line can be sized only once the content width is known.
		line.width = _content.width - Defines.GUI_SPACING * 8;
	}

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

	private void HandleButtonRelease(FButton button)
	{
		if (button == _buttonClose)
		{
			Hide(DialogAnimations.SlideUp);
			_lastPressedButtonData = button.data;

			// Unhooked right away so a second tap during the hide animation does nothing.
			_buttonClose.SignalRelease -= HandleButtonRelease;
		}
	}
}
