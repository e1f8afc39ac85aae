using UnityEngine;

/// <summary>
/// The standard button: a sprite that shrinks while pressed, optionally with content (a label, a
/// badge and a label, or any spacer) centred on it. The sprite is widened when the content is wider
/// than it.
/// </summary>
public class NMButton : FButtonScale
{
	public NMButton(string upElementName, float innerPadding = 10.0f) : base(upElementName, innerPadding)
	{
	}

	public static NMButton Create(string elementName)
	{
		return new NMButton(elementName);
	}

	public static NMButton CreateWithLabel(string elementName, Font font, int fontSize, Color color, string text, Vector2 textOffset, bool scaleOnPress = true, float innerPadding = 10)
	{
		NMButton button = new NMButton(elementName, innerPadding);
		button.scaleOnPress = scaleOnPress;
		button.SetContent(CreateContent(font, fontSize, color, text, null, textOffset, Vector2.zero, 0.0f));
		return button;
	}

	public static NMButton CreateWithLabelAndBadge(string elementName, Font font, int fontSize, Color color, string text, string badgeElementName, Vector2 textOffset, Vector2 badgeOffset, float spacing = 0)
	{
		return CreateWithContent(elementName, CreateContent(font, fontSize, color, text, badgeElementName, textOffset, badgeOffset, spacing));
	}

	/// <summary>
	/// A badge sprite left of the text (none when badgeElementName is null), spacing apart, the
	/// pair centred on the button.
	/// </summary>
	private static FSpacer CreateContent(Font font, int fontSize, Color color, string text, string badgeElementName, Vector2 textOffset, Vector2 badgeOffset, float spacing)
	{
		FSpacer content = new FSpacer(FSpacerType.Horizontal, false);
		content.spacing = spacing;
		FSprite badge = null;
		if (badgeElementName != null)
		{
			badge = new FSprite(badgeElementName);
			content.AddChild(badge);
		}
		NMLabel label = new NMLabel(font, text, fontSize);
		label.color = color;
		content.AddChild(label);
		content.UpdatePositions();

		label.x += textOffset.x;
		label.y += textOffset.y;
		if (badge != null)
		{
			badge.x += badgeOffset.x;
			badge.y += badgeOffset.y;
		}
		return content;
	}

	/// <summary>
	/// The content must be laid out already.
	/// </summary>
	public static NMButton CreateWithContent(string elementName, FSpacer content)
	{
		NMButton button = new NMButton(elementName);
		button.SetContent(content);
		return button;
	}

	private void SetContent(FSpacer newContent)
	{
		content = newContent;
		AddChild(newContent);
		UpdateWidth(newContent.width);
	}
}
