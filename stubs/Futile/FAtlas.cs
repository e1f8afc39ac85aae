// Stands in for Futile's atlases (FAtlas, FAtlasElement, FAtlasManager): every element name gives a blank 64 x 64 placeholder element.
using System.Collections.Generic;
using UnityEngine;

public class FAtlas
{
}

public class FAtlasElement
{
	public string name;
	public FAtlas atlas;
	public Rect sourceRect;
	public Vector2 sourceSize;
	public Vector2 uvTopLeft = new Vector2(0, 1);
	public Vector2 uvTopRight = new Vector2(1, 1);
	public Vector2 uvBottomRight = new Vector2(1, 0);
	public Vector2 uvBottomLeft = new Vector2(0, 0);
}

public class FAtlasManager
{
	public const float ELEMENT_SIZE = 64f;

	private FAtlas _placeholderAtlas = new FAtlas();
	private Dictionary<string, FAtlas> _atlases = new Dictionary<string, FAtlas>();
	private Dictionary<string, FAtlasElement> _elements = new Dictionary<string, FAtlasElement>();
	private Dictionary<string, FFont> _fonts = new Dictionary<string, FFont>();

	/// <summary>
	/// Reads no files: each path gets one empty atlas, where Futile loads the atlas texture and
	/// data.
	/// </summary>
	public FAtlas LoadAtlas(string atlasPath)
	{
		FAtlas atlas;
		if (!_atlases.TryGetValue(atlasPath, out atlas))
		{
			atlas = new FAtlas();
			_atlases[atlasPath] = atlas;
		}
		return atlas;
	}

	public void LoadFont(string name, string elementName, string configPath, float offsetX, float offsetY)
	{
		_fonts[name] = new FFont(GetElementWithName(elementName));
	}

	public bool DoesContainElementWithName(string elementName)
	{
		// True for any name, unlike Futile, which checks the loaded elements.
		return true;
	}

	public FAtlasElement GetElementWithName(string elementName)
	{
		FAtlasElement element;
		if (!_elements.TryGetValue(elementName, out element))
		{
			element = new FAtlasElement();
			element.name = elementName;
			element.atlas = _placeholderAtlas;
			element.sourceRect = new Rect(0, 0, ELEMENT_SIZE, ELEMENT_SIZE);
			element.sourceSize = new Vector2(ELEMENT_SIZE, ELEMENT_SIZE);
			_elements[elementName] = element;
		}
		return element;
	}

	// A font that was not loaded is made like a loaded one, on first use.
	public FFont GetFontWithName(string fontName)
	{
		FFont font;
		if (!_fonts.TryGetValue(fontName, out font))
		{
			font = new FFont(GetElementWithName(fontName));
			_fonts[fontName] = font;
		}
		return font;
	}
}
