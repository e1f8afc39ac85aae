using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the dotted guide lines of the paths. Each frame the game starts positioning, every path
/// places its dots, and the end hides the pooled dots that were not used this frame.
/// </summary>
public class Dots
{
	private static Dots _instance;

	public static Dots instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Dots();
			}
			return _instance;
		}
	}

	public FContainer dotLayer;

	private List<FSprite> _dots = new List<FSprite>();
	private int _dotsUsed;

	public void StartPositioningDots()
	{
		_dotsUsed = 0;
	}

	/// <summary>
	/// The position is in the coordinates of the stage that holds the dot layer.
	/// </summary>
	public void PositionDot(Vector2 position)
	{
		FSprite dot;
		if (_dotsUsed < _dots.Count)
		{
			dot = _dots[_dotsUsed];
		}
		else
		{
			dot = new FSprite("Dot");
			_dots.Add(dot);
		}

		if (dot.container != dotLayer)
		{
			dotLayer.AddChild(dot);
		}

		dot.isVisible = true;
		dot.x = position.x;
		dot.y = position.y;

		_dotsUsed++;
	}

	public void EndPositioningDots()
	{
		for (int i = _dotsUsed; i < _dots.Count; i++)
		{
			_dots[i].isVisible = false;
		}
	}
}
