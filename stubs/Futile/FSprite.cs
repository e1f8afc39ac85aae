// Stands in for Futile's sprites (FSprite, FSliceSprite, FSubSprite, FRadialWipeSprite, FDrawingSprite): sizes, anchors and colour, never drawn.
using System.Collections.Generic;
using UnityEngine;

public class FSprite : FFacetElementNode
{
	protected float _anchorX = 0.5f;
	protected float _anchorY = 0.5f;
	protected Color _color = Futile.white;
	protected Rect _textureRect;
	protected Rect _localRect;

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
		_localRect = _textureRect;
	}

	public Rect textureRect
	{
		get { return _textureRect; }
	}

	public Rect localRect
	{
		get { return _localRect; }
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
	private float _insetTop;
	private float _insetRight;
	private float _insetBottom;
	private float _insetLeft;

	public FSliceSprite(string elementName, float width, float height, float insetTop, float insetRight, float insetBottom, float insetLeft)
		: this(Futile.atlasManager.GetElementWithName(elementName), width, height, insetTop, insetRight, insetBottom, insetLeft)
	{
	}

	public FSliceSprite(FAtlasElement element, float width, float height, float insetTop, float insetRight, float insetBottom, float insetLeft)
	{
		_width = width;
		_height = height;
		_insetTop = insetTop;
		_insetRight = insetRight;
		_insetBottom = insetBottom;
		_insetLeft = insetLeft;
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

// Shows a pie slice of its element: percentage (0 to 1) of a full turn from baseAngle.
public class FRadialWipeSprite : FSprite
{
	private bool _isClockwise;
	private float _baseAngle;
	private float _percentage;

	public FRadialWipeSprite(string elementName, bool isClockwise, float baseAngle, float percentage) : base(elementName)
	{
		_isClockwise = isClockwise;
		_baseAngle = baseAngle;
		_percentage = Mathf.Clamp01(percentage);
	}
}

// Keeps the lines drawn with MoveTo/LineTo in its own space.
public class FDrawingSprite : FSprite
{
	private float _lineThickness = 1;
	private List<Vector2[]> _lines = new List<Vector2[]>();
	private Vector2 _penPosition;

	public FDrawingSprite(string elementName) : base(elementName)
	{
	}

	public void SetLineThickness(float thickness)
	{
		_lineThickness = thickness;
	}

	public void MoveTo(Vector2 point)
	{
		_penPosition = point;
	}

	public void LineTo(Vector2 point)
	{
		_lines.Add(new Vector2[] { _penPosition, point });
		_penPosition = point;
	}

	public void Reset()
	{
		_lines.Clear();
		_penPosition = Vector2.zero;
	}
}
