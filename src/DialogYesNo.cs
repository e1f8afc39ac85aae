/*
 * A confirmation dialog with a header, a wrapped text body and up to two buttons in a row. It
 * records which button was released and slides away. Release handlers are attached only in Opened
 * and are detached on the first release, so the dialog reacts to exactly one press.
 */
using UnityEngine;

public class DialogYesNo : DialogMmmFingers2 {
	private NMLabel _text;

	private NMButton _buttonNo;
	private NMButton _buttonYes;

	public DialogYesNo(string headerText, string text, string yes, string no = null) : base("DialogYesNo") {
		StartContent();

		AddHeader(headerText);
		AddDummy(1.0f);

		// Wraps the text to the clipped GUI width less the content margins, so it fits inside the
		// dialog body.
		_text = CreateLabel(text);
		_text.lineSpacing = Defines.lineSpacing;
		_text.FitToWidth(Defines.CLIPPED_GUI_WIDTH - _content.marginLeft - _content.marginRight);

		_content.AddChild(_text);

		FSpacer buttonContainer = new FSpacer(FSpacerType.Horizontal, false);
		buttonContainer.spacing = Defines.GUI_SPACING;
		_content.AddChild(buttonContainer);

		// A null or empty label leaves that button out. No is added first, so it sits left of Yes.
		if((no != null) && !no.Equals(string.Empty)) {
			_buttonNo = CreateButton(no);
			_buttonNo.data = "No";
			buttonContainer.AddChild(_buttonNo);
		}

		if((yes != null) && !yes.Equals(string.Empty)) {
			_buttonYes = CreateButton(yes);
			_buttonYes.data = "Yes";
			buttonContainer.AddChild(_buttonYes);
		}

		buttonContainer.UpdatePositions();

		EndContent(DialogModes.FixedSize);

		AddHeaderbackground();
	}

	private void HandleButtonRelease(FButton button) {
		Hide(DialogAnimations.SlideUp);
		// Stores "Yes" or "No" from the button's data for whoever reads the result after the
		// dialog closes.
		_lastPressedButtonData = button.data;

		if(_buttonYes != null) {
			_buttonYes.SignalRelease -= HandleButtonRelease;
		}

		if(_buttonNo != null) {
			_buttonNo.SignalRelease -= HandleButtonRelease;
		}
	}

	/// <summary>
	/// Handlers are attached here rather than in the constructor, so presses during the opening
	/// animation are ignored.
	/// </summary>
	public override void Opened() {
		if(_buttonYes != null) {
			_buttonYes.SignalRelease += HandleButtonRelease;
		}

		if(_buttonNo != null) {
			_buttonNo.SignalRelease += HandleButtonRelease;
		}

		base.Opened();
	}
}
