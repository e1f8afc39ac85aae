// Stands in for Futile's FButton: a sprite that takes single touches and signals press, release and release outside.
using UnityEngine;

public class FButton : FContainer, FSingleTouchableInterface
{
	public delegate void ButtonSignalDelegate(FButton button);

	public event ButtonSignalDelegate SignalPress;
	public event ButtonSignalDelegate SignalRelease;
	public event ButtonSignalDelegate SignalReleaseOutside;

	protected FSprite _sprite;
	protected FLabel _label;
	protected bool _isTouchDown = false;

	// How far outside hitRect a finger may go and still count as on the button (moves and release).
	public float expansionAmount = 10;

	private bool _hasHitRect = false;
	private Rect _hitRect;
	private bool _hasColors = false;
	private Color _upColor;
	private Color _downColor;

	public FButton(string upElementName)
	{
		_sprite = new FSprite(upElementName);
		AddChild(_sprite);
		EnableSingleTouch();
	}

	public void SetColors(Color upColor, Color downColor)
	{
		_hasColors = true;
		_upColor = upColor;
		_downColor = downColor;
		_sprite.color = _isTouchDown ? downColor : upColor;
	}

	public virtual FLabel AddLabel(string fontName, string text, Color color)
	{
		_label = new FLabel(fontName, text);
		_label.color = color;
		AddChild(_label);
		return _label;
	}

	public bool HandleSingleTouchBegan(FTouch touch)
	{
		if (!hitRect.Contains(GlobalToLocal(touch.position))) return false;

		SetTouchDown(true);
		if (SignalPress != null) SignalPress(this);
		return true;
	}

	public void HandleSingleTouchMoved(FTouch touch)
	{
		SetTouchDown(hitRect.CloneWithExpansion(expansionAmount).Contains(GlobalToLocal(touch.position)));
	}

	public void HandleSingleTouchEnded(FTouch touch)
	{
		SetTouchDown(false);
		if (hitRect.CloneWithExpansion(expansionAmount).Contains(GlobalToLocal(touch.position)))
		{
			if (SignalRelease != null) SignalRelease(this);
		}
		else
		{
			if (SignalReleaseOutside != null) SignalReleaseOutside(this);
		}
	}

	public void HandleSingleTouchCanceled(FTouch touch)
	{
		SetTouchDown(false);
		if (SignalReleaseOutside != null) SignalReleaseOutside(this);
	}

	private void SetTouchDown(bool isTouchDown)
	{
		_isTouchDown = isTouchDown;
		if (_hasColors) _sprite.color = isTouchDown ? _downColor : _upColor;
	}

	public FSprite sprite
	{
		get { return _sprite; }
	}

	public FLabel label
	{
		get { return _label; }
	}

	// Unless set, the sprite's textureRect as it lies in the button (with the sprite's position and scale),
	// so a sprite resized with width/height takes touches over its whole size.
	public Rect hitRect
	{
		get
		{
			if (_hasHitRect) return _hitRect;
			Rect textureRect = _sprite.textureRect;
			float x1 = _sprite.x + textureRect.xMin * _sprite.scaleX;
			float x2 = _sprite.x + textureRect.xMax * _sprite.scaleX;
			float y1 = _sprite.y + textureRect.yMin * _sprite.scaleY;
			float y2 = _sprite.y + textureRect.yMax * _sprite.scaleY;
			return new Rect(Mathf.Min(x1, x2), Mathf.Min(y1, y2), Mathf.Abs(x2 - x1), Mathf.Abs(y2 - y1));
		}
		set
		{
			_hasHitRect = true;
			_hitRect = value;
		}
	}
}
