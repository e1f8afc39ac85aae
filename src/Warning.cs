/// <summary>
/// Builds a warning panel. A vertical spacer stacks the top element sprite above a text label.
/// Behind them, as static children, go a fill with a fixed hex colour, sized to the label plus
/// GUI_SPACING on each side, and a nine-slice background sized to the spacer plus twice that
/// spacing on each side. The fill copies the label's position after UpdatePositions, so it sits
/// under the laid-out text.
/// </summary>
public class Warning : FContainer
{
	private FSpacer _spacer;
	
	public Warning(string topElement, string text)
	{
		_spacer = new FSpacer(FSpacerType.Vertical, false);
		_spacer.spacing = Defines.GUI_SPACING*2.0f;
		
		FSprite infoSprite = new FSprite(topElement);
		_spacer.AddChild(infoSprite);
		
		NMLabel infoLabel = new NMLabel(Defines.font, text, Defines.textFontSizeSmall, -1, -1);
		infoLabel.lineSpacing = Defines.lineSpacing;
		_spacer.AddChild(infoLabel);
		
		_spacer.UpdatePositions();
		
		FSprite labelFill = new FSprite("Blank");
		labelFill.color = RXColor.GetColorFromHex(0xB5102F);
		labelFill.x = infoLabel.x;
		labelFill.y = infoLabel.y;
		labelFill.width = infoLabel.width + Defines.GUI_SPACING*2.0f;
		labelFill.height = infoLabel.height + Defines.GUI_SPACING*2.0f;
		_spacer.AddStaticChild(labelFill);
		labelFill.MoveToBack();
		
		FSliceSprite slice9 = new FSliceSprite("Warning_Background", _spacer.width + Defines.GUI_SPACING*4.0f, _spacer.height + Defines.GUI_SPACING*4.0f,
											 5.0f, 5.0f, 5.0f, 5.0f);

	 	_spacer.AddStaticChild(slice9);
		slice9.MoveToBack();
		
		AddChild(_spacer);
	}
	
	public float width
	{
		get{ return _spacer.width; }
	}
	
	public float height
	{
		get{ return _spacer.height; }
	}
}
