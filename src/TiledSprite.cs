using UnityEngine;

/// <summary>
/// A sprite that repeats its element tilesX times across and tilesY times up, so it is that many
/// elements wide and high.
/// </summary>
public class TiledSprite : FSprite
{
	private int _tilesX;
	private int _tilesY;

	public TiledSprite(string elementName, int tilesX, int tilesY) : base(elementName)
	{
		_tilesX = tilesX;
		_tilesY = tilesY;
		UpdateLocalVertices();
	}

	protected override Vector2 GetLocalSize()
	{
		return new Vector2(_element.sourceSize.x * _tilesX, _element.sourceSize.y * _tilesY);
	}
}
