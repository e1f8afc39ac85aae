// Stands in for Futile's RX utilities (RXColor, RXColorExtensions, RXMath, RXRectExtensions, RXUtils, RXScroller, RXGoKitExtensions).
using UnityEngine;

// Imported by the game but unused; a namespace needs a type to exist.
namespace RXTween
{
	internal class Marker
	{
	}
}

public static class RXColor
{
	// 0xRRGGBB, alpha 1.
	public static Color GetColorFromHex(uint hex)
	{
		return new Color(((hex >> 16) & 0xFF) / 255f, ((hex >> 8) & 0xFF) / 255f, (hex & 0xFF) / 255f, 1f);
	}

	// Hue, saturation and lightness from 0 to 1; the hue wraps around.
	public static Color ColorFromHSL(float hue, float sat, float lum)
	{
		if (sat <= 0) return new Color(lum, lum, lum, 1f);
		float q = lum < 0.5f ? lum * (1f + sat) : lum + sat - lum * sat;
		float p = 2f * lum - q;
		return new Color(HueToChannel(p, q, hue + 1f / 3f), HueToChannel(p, q, hue), HueToChannel(p, q, hue - 1f / 3f), 1f);
	}

	private static float HueToChannel(float p, float q, float t)
	{
		t = RXMath.Mod(t, 1f);
		if (t < 1f / 6f) return p + (q - p) * 6f * t;
		if (t < 0.5f) return q;
		if (t < 2f / 3f) return p + (q - p) * (2f / 3f - t) * 6f;
		return p;
	}
}

public static class RXColorExtensions
{
	public static void ApplyMultipliedAlpha(this Color sourceColor, ref Color targetColor, float alpha)
	{
		targetColor.r = sourceColor.r;
		targetColor.g = sourceColor.g;
		targetColor.b = sourceColor.b;
		targetColor.a = sourceColor.a * alpha;
	}
}

public class RXMath
{
	// The remainder always has the sign of the divisor (so Mod(-30, 360) is 330).
	public static float Mod(float dividend, float divisor)
	{
		float remainder = dividend % divisor;
		if (remainder != 0 && (remainder < 0) != (divisor < 0)) remainder += divisor;
		return remainder;
	}

	public static int Mod(int dividend, int divisor)
	{
		int remainder = dividend % divisor;
		if (remainder != 0 && (remainder < 0) != (divisor < 0)) remainder += divisor;
		return remainder;
	}
}

public static class RXRectExtensions
{
	public static Rect CloneWithExpansion(this Rect rect, float expansionAmount)
	{
		return new Rect(rect.x - expansionAmount, rect.y - expansionAmount, rect.width + expansionAmount * 2f, rect.height + expansionAmount * 2f);
	}
}

public static class RXUtils
{
	// Clockwise from the x axis, in degrees (like node rotation).
	public static float GetAngle(this Vector2 vector)
	{
		return GetRadians(vector) * Mathf.Rad2Deg;
	}

	// Clockwise from the x axis, in radians.
	public static float GetRadians(this Vector2 vector)
	{
		return -Mathf.Atan2(vector.y, vector.x);
	}
}

// A one-axis scroller: the position follows a drag in the opposite direction (content follows the finger),
// keeps the release speed with friction, and springs back inside its bounds.
public class RXScroller
{
	private const float FRICTION = 0.94f;
	private const float SPRING = 0.2f;
	private const float EDGE_RESISTANCE = 0.5f;
	private const float STOP_SPEED = 0.01f;

	private float _pos;
	private float _speed;
	private float _boundsMin;
	private float _boundsMax;
	private bool _isDragging;
	private float _dragBasePos;
	private float _dragBaseTouchPos;
	private float _lastFramePos;

	public RXScroller(float pos, float boundsMin, float boundsMax)
	{
		_pos = pos;
		_lastFramePos = pos;
		_boundsMin = boundsMin;
		_boundsMax = boundsMax;
	}

	public void BeginDrag(float touchPos)
	{
		_isDragging = true;
		_speed = 0;
		_dragBasePos = _pos;
		_dragBaseTouchPos = touchPos;
		_lastFramePos = _pos;
	}

	public void UpdateDrag(float touchPos)
	{
		float newPos = _dragBasePos - (touchPos - _dragBaseTouchPos);
		// Past a bound the content moves only part of the way.
		if (newPos < _boundsMin) newPos = _boundsMin - (_boundsMin - newPos) * EDGE_RESISTANCE;
		else if (newPos > _boundsMax) newPos = _boundsMax + (newPos - _boundsMax) * EDGE_RESISTANCE;
		_pos = newPos;
	}

	public void EndDrag(float touchPos)
	{
		UpdateDrag(touchPos);
		_isDragging = false;
	}

	// Once a frame. Returns true while the position is still moving.
	public bool Update()
	{
		if (_isDragging)
		{
			// The speed while dragging is the movement of the last frame; it carries on after release.
			_speed = _pos - _lastFramePos;
			_lastFramePos = _pos;
			return true;
		}

		_pos += _speed;
		_speed *= FRICTION;

		bool isOutside = false;
		if (_pos < _boundsMin)
		{
			isOutside = true;
			_speed = 0;
			_pos += (_boundsMin - _pos) * SPRING;
			if (_boundsMin - _pos < STOP_SPEED) _pos = _boundsMin;
		}
		else if (_pos > _boundsMax)
		{
			isOutside = true;
			_speed = 0;
			_pos += (_boundsMax - _pos) * SPRING;
			if (_pos - _boundsMax < STOP_SPEED) _pos = _boundsMax;
		}

		if (!isOutside && Mathf.Abs(_speed) < STOP_SPEED) _speed = 0;
		_lastFramePos = _pos;
		return isOutside || _speed != 0;
	}

	public void SetPos(float pos)
	{
		_pos = pos;
		_lastFramePos = pos;
		_speed = 0;
	}

	public float GetPos()
	{
		return _pos;
	}

	public float boundsMax
	{
		get { return _boundsMax; }
	}
}

public static class RXGoKitExtensions
{
	// When the tween ends, its target node is taken out of its container.
	public static TweenConfig removeWhenComplete(this TweenConfig config)
	{
		return config.onComplete(tween =>
		{
			FNode node = tween.target as FNode;
			if (node != null) node.RemoveFromContainer();
		});
	}
}
