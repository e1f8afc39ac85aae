/*
 * A label drawn with a Unity dynamic font, fetched by name from FDynamicFont.dynamicsFonts. Before
 * each layout it asks the font to put the text's characters into its texture at the label's size
 * and style. CreateTextQuads then takes per-line quad data from the font and sums the quad count,
 * and it tells the stage only when that count changes while the label is on stage. The text
 * setter, Style and MarkHasChanged all follow that same request-then-rebuild order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each label is in its font's labels list only while it is on the stage, so the font does not
/// keep discarded labels alive.
/// </summary>
public class FDFontLabel : FLabel
{
	protected FontStyle dynamicFontStyle;

	public FDFontLabel(string fontName, string text, int fontSize) : this(fontName, text, fontSize, new FTextParams())
	{
	}

	/// <summary>
	/// Float sizes are truncated: 18.9 becomes 18.
	/// </summary>
	public FDFontLabel(string fontName, string text, float fontSize) : this(fontName, text, (int)fontSize, new FTextParams())
	{
	}

	public FDFontLabel(string fontName, string text, float fontSize, FTextParams textParams) : this(fontName, text, (int)fontSize, textParams)
	{
	}

	/// <summary>
	/// Every constructor chain ends in the main constructor, which overwrites this default.
	/// </summary>
	protected int dynamicFontSize = 32;

	public FDFontLabel(string fontName, string text, int fontSize, FTextParams textParams)
	{
		dynamicFontSize = fontSize;
		_fontName = fontName;
		_text     = text;
		_textParams = textParams;

		// The as cast gives null for a non-dynamic font, and the call on the next line would then
		// throw.
		FDynamicFont font = FDynamicFont.dynamicsFonts[fontName] as FDynamicFont;

		_font = font;
		// No constructor sets dynamicFontStyle, so the first request uses FontStyle's default
		// value.
		font.dynamicFont.RequestCharactersInTexture(text, dynamicFontSize, dynamicFontStyle);

		shader = FShader.AdditiveColor;
		
		Init (FFacetType.Quad, _font.element, 0);
		CreateTextQuads();
	}
	
	public override void HandleAddedToStage ()
	{
		base.HandleAddedToStage ();
		(_font as FDynamicFont).labels.Add(this);
		// Quads are rebuilt on each stage entry; removal marks the text and mesh dirty, so a
		// re-added label is laid out again.
		CreateTextQuads();
	}
	
	public override void HandleRemovedFromStage ()
	{
		base.HandleRemovedFromStage ();
		(_font as FDynamicFont).labels.Remove(this);
		_doesTextNeedUpdate = true;
		_isMeshDirty = true;
	}

	public void MarkHasChanged()
	{
		_doesTextNeedUpdate = true;
		_isMeshDirty = true;
		
		FDynamicFont dynamicFont = _font as FDynamicFont;
		dynamicFont.dynamicFont.RequestCharactersInTexture(_text, dynamicFontSize, dynamicFontStyle);

		CreateTextQuads();
	}

	public override string text 
	{
		get { return _text; }
		set {
			// Assigning the same text does nothing: no character request and no rebuild.
			if(_text != value) {
				_text = value;
				
				FDynamicFont dynamicFont = _font as FDynamicFont;
				dynamicFont.dynamicFont.RequestCharactersInTexture(_text, dynamicFontSize, dynamicFontStyle);
				
				_doesTextNeedUpdate = true;
				CreateTextQuads();
			}
		}
	}

	public FontStyle Style
	{
		get { return dynamicFontStyle; }
		set { dynamicFontStyle = value; MarkHasChanged(); }
	}

	public override void CreateTextQuads()
	{		
		_doesTextNeedUpdate = false;
		
		// The old quad count is kept so a change can be detected after the rebuild.
		int oldNumberOfFacetsNeeded = _numberOfFacetsNeeded;
		
		FDynamicFont dynamicFont = _font as FDynamicFont;
		_letterQuadLines = dynamicFont.GetQuadInfoForText(_text, dynamicFontSize, dynamicFontStyle, _textParams);
		
		_numberOfFacetsNeeded = 0;
		int numberOfLines = _letterQuadLines.Length;
		for(int i = 0; i<numberOfLines; i++) {
			_numberOfFacetsNeeded+=_letterQuadLines[i].quads.Length;
		}

		// Example: changing "abc" to "xyz" keeps three quads, so the stage is not told; off stage
		// it is never told.
		if(_isOnStage) {
			int difference = _numberOfFacetsNeeded - oldNumberOfFacetsNeeded;
			if(difference!=0) {
				_stage.HandleFacetsChanged();
			}
		}
		UpdateLocalPosition();
	}

	public int FontSize
	{
		get { return dynamicFontSize; }
	}
}
