// Stands in for Futile's text (FLabel, FFont, FDynamicFont, FCharInfo, FLetterQuad, FLetterQuadLine, FTextParams): text measured with a fixed glyph size.
using System.Collections.Generic;
using UnityEngine;

public class FTextParams
{
}

public class FCharInfo
{
}

public class FLetterQuad
{
}

public class FLetterQuadLine
{
	public Rect bounds;
	public FLetterQuad[] quads;
}

// A font whose every printable character is one glyph of a fixed size.
public class FFont
{
	public const float GLYPH_WIDTH = 32f;
	public const float LINE_HEIGHT = 64f;

	protected FAtlasElement _element;

	public FFont(FAtlasElement element)
	{
		_element = element;
	}

	public FAtlasElement element
	{
		get { return _element; }
	}

	public FCharInfo GetElementForChar(char character)
	{
		if (char.IsControl(character)) return null;
		return new FCharInfo();
	}

	/// <summary>
	/// This stub ignores textParams and makes every non-control character one glyph of fixed size.
	/// Each glyph is 32 wide, and lines are 64 high with no kerning. Futile instead measures each
	/// character from the font's loaded character data and applies the line and letter spacing in
	/// textParams.
	/// </summary>
	public FLetterQuadLine[] GetQuadInfoForText(string text, FTextParams textParams)
	{
		return MakeQuadLines(text, GLYPH_WIDTH, LINE_HEIGHT);
	}

	// One line per '\n'; lines go down from y = 0, glyphs go right from x = 0.
	protected FLetterQuadLine[] MakeQuadLines(string text, float glyphWidth, float lineHeight)
	{
		string[] lineTexts = text.Split('\n');
		FLetterQuadLine[] lines = new FLetterQuadLine[lineTexts.Length];
		for (int l = 0; l < lineTexts.Length; l++)
		{
			List<FLetterQuad> quads = new List<FLetterQuad>();
			float lineTop = -l * lineHeight;
			foreach (char character in lineTexts[l])
			{
				FCharInfo charInfo = GetElementForChar(character);
				if (charInfo == null) continue;
				quads.Add(new FLetterQuad());
			}
			FLetterQuadLine line = new FLetterQuadLine();
			line.quads = quads.ToArray();
			line.bounds = new Rect(0, lineTop - lineHeight, quads.Count * glyphWidth, lineHeight);
			lines[l] = line;
		}
		return lines;
	}
}

// A font backed by a Unity Font; glyphs are fontSize high and half as wide.
public class FDynamicFont : FFont
{
	public static Dictionary<string, FFont> dynamicsFonts = new Dictionary<string, FFont>();

	public Font dynamicFont;
	public List<FLabel> labels = new List<FLabel>();

	public FDynamicFont(string name, Font dynamicFont) : base(Futile.whiteElement)
	{
		this.dynamicFont = dynamicFont;
		dynamicsFonts[name] = this;
	}

	public FLetterQuadLine[] GetQuadInfoForText(string text, int fontSize, FontStyle fontStyle, FTextParams textParams)
	{
		return MakeQuadLines(text, fontSize * 0.5f, fontSize);
	}
}

public class FLabel : FFacetElementNode
{
	protected string _fontName;
	protected string _text;
	protected FTextParams _textParams;
	protected FFont _font;
	protected bool _doesTextNeedUpdate = false;
	protected bool _isMeshDirty = false;
	protected FLetterQuadLine[] _letterQuadLines;

	protected float _anchorX = 0.5f;
	protected float _anchorY = 0.5f;
	protected Color _color = Futile.white;
	protected Rect _textRect;

	protected FLabel()
	{
	}

	public FLabel(string fontName, string text)
	{
		_fontName = fontName;
		_text = text;
		_textParams = new FTextParams();
		_font = Futile.atlasManager.GetFontWithName(fontName);
		Init(FFacetType.Quad, _font.element, 0);
		CreateTextQuads();
	}

	public virtual void CreateTextQuads()
	{
		_doesTextNeedUpdate = false;
		int oldNumberOfFacetsNeeded = _numberOfFacetsNeeded;

		_letterQuadLines = _font.GetQuadInfoForText(_text, _textParams);
		_numberOfFacetsNeeded = 0;
		foreach (FLetterQuadLine line in _letterQuadLines)
		{
			_numberOfFacetsNeeded += line.quads.Length;
		}

		if (_isOnStage && _numberOfFacetsNeeded != oldNumberOfFacetsNeeded) _stage.HandleFacetsChanged();
		_isMeshDirty = true;
		UpdateLocalPosition();
	}

	// Places the text block around the anchor and works out textRect from the lines.
	public void UpdateLocalPosition()
	{
		float minX = 0, maxX = 0, minY = 0, maxY = 0;
		bool hasBounds = false;
		foreach (FLetterQuadLine line in _letterQuadLines)
		{
			if (!hasBounds)
			{
				minX = line.bounds.xMin;
				maxX = line.bounds.xMax;
				minY = line.bounds.yMin;
				maxY = line.bounds.yMax;
				hasBounds = true;
				continue;
			}
			minX = Mathf.Min(minX, line.bounds.xMin);
			maxX = Mathf.Max(maxX, line.bounds.xMax);
			minY = Mathf.Min(minY, line.bounds.yMin);
			maxY = Mathf.Max(maxY, line.bounds.yMax);
		}
		float textWidth = maxX - minX;
		float textHeight = maxY - minY;
		_textRect = new Rect(-_anchorX * textWidth, -_anchorY * textHeight, textWidth, textHeight);
	}

	public virtual string text
	{
		get { return _text; }
		set
		{
			if (_text == value) return;
			_text = value;
			_doesTextNeedUpdate = true;
			CreateTextQuads();
		}
	}

	public Rect textRect
	{
		get { return _textRect; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; _isAlphaDirty = true; }
	}

	public float anchorY
	{
		get { return _anchorY; }
		set { _anchorY = value; UpdateLocalPosition(); }
	}
}
