// Stands in for Futile's sprites (FSprite, FSliceSprite, FSubSprite, FRadialWipeSprite, FDrawingSprite): sizes, anchors and colour, never drawn.
using UnityEngine;

public class FSprite : FFacetElementNode
{
	protected float _anchorX = 0.5f;
	protected float _anchorY = 0.5f;
	protected Color _color = Futile.white;
	protected Rect _textureRect;

	protected FSprite()
	{
	}

	public FSprite(string elementName) : this(Futile.atlasManager.GetElementWithName(elementName))
	{
	}

	public FSprite(FAtlasElement element)
	{
		Init(FFacetType.Quad, element, 1);
		UpdateLocalVertices();
	}

	protected override void HandleElementChanged()
	{
		UpdateLocalVertices();
	}

	// The unscaled size of the sprite in its own space.
	protected virtual Vector2 GetLocalSize()
	{
		return _element.sourceSize;
	}

	protected void UpdateLocalVertices()
	{
		Vector2 size = GetLocalSize();
		_textureRect = new Rect(-_anchorX * size.x, -_anchorY * size.y, size.x, size.y);
	}

	public Rect textureRect
	{
		get { return _textureRect; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; _isAlphaDirty = true; }
	}

	// The element size times the scale; setting it changes the scale.
	public virtual float width
	{
		get { return _scaleX * _textureRect.width; }
		set { _scaleX = value / _textureRect.width; _isMatrixDirty = true; }
	}

	public virtual float height
	{
		get { return _scaleY * _textureRect.height; }
		set { _scaleY = value / _textureRect.height; _isMatrixDirty = true; }
	}

	public float anchorX
	{
		get { return _anchorX; }
		set { _anchorX = value; UpdateLocalVertices(); }
	}

	public float anchorY
	{
		get { return _anchorY; }
		set { _anchorY = value; UpdateLocalVertices(); }
	}
}

// Nine-slice sprite: keeps the given width and height as its own size (the scale comes on top).
public class FSliceSprite : FSprite
{
	private float _width;
	private float _height;

	public FSliceSprite(string elementName, float width, float height, float insetTop, float insetRight, float insetBottom, float insetLeft)
		: this(Futile.atlasManager.GetElementWithName(elementName), width, height, insetTop, insetRight, insetBottom, insetLeft)
	{
	}

	public FSliceSprite(FAtlasElement element, float width, float height, float insetTop, float insetRight, float insetBottom, float insetLeft)
	{
		_width = width;
		_height = height;
		Init(FFacetType.Quad, element, 9);
		UpdateLocalVertices();
	}

	protected override Vector2 GetLocalSize()
	{
		return new Vector2(_width, _height);
	}

	public override float width
	{
		get { return _scaleX * _width; }
		set { _width = value; UpdateLocalVertices(); }
	}

	public override float height
	{
		get { return _scaleY * _height; }
		set { _height = value; UpdateLocalVertices(); }
	}
}

// Shows part of an element; subRect is in UV units (0 to 1) of the element.
public class FSubSprite : FSprite
{
	private Rect _subRect;

	public FSubSprite(string elementName, Rect subRect)
	{
		_subRect = subRect;
		Init(FFacetType.Quad, Futile.atlasManager.GetElementWithName(elementName), 1);
		UpdateLocalVertices();
	}

	protected override Vector2 GetLocalSize()
	{
		return new Vector2(_element.sourceSize.x * _subRect.width, _element.sourceSize.y * _subRect.height);
	}
}

// A pie slice of its element; nothing is drawn, so the slice is not kept.
public class FRadialWipeSprite : FSprite
{
	public FRadialWipeSprite(string elementName, bool isClockwise, float baseAngle, float percentage) : base(elementName)
	{
	}
}

// Nothing is drawn, so the lines drawn with MoveTo/LineTo are not kept.
public class FDrawingSprite : FSprite
{
	public FDrawingSprite(string elementName) : base(elementName)
	{
	}

	public void SetLineThickness(float thickness)
	{
	}

	public void MoveTo(Vector2 point)
	{
	}

	public void LineTo(Vector2 point)
	{
	}

	public void Reset()
	{
	}
}
