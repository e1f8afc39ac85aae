// Stands in for Futile's touch handling (FTouch, the touchable interfaces, FTouchManager): Input touches go to single-touch targets, topmost first.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Futile's FTouch also carries the phase, tap count and delta position. This stub keeps only the
/// finger id and the position in points.
/// </summary>
public class FTouch
{
	public int fingerId;
	public Vector2 position;
}

public interface FCapturedTouchableInterface
{
	int touchPriority { get; }
}

public interface FSingleTouchableInterface : FCapturedTouchableInterface
{
	bool HandleSingleTouchBegan(FTouch touch);
	void HandleSingleTouchMoved(FTouch touch);
	void HandleSingleTouchEnded(FTouch touch);
	void HandleSingleTouchCanceled(FTouch touch);
}

public class FTouchManager
{
	private List<FSingleTouchableInterface> _singleTouchables = new List<FSingleTouchableInterface>();
	private FSingleTouchableInterface _capturedTouchable = null;
	private int _capturedFingerId = -1;

	public void AddSingleTouchTarget(FSingleTouchableInterface touchable)
	{
		if (!_singleTouchables.Contains(touchable)) _singleTouchables.Add(touchable);
	}

	public void RemoveSingleTouchTarget(FSingleTouchableInterface touchable)
	{
		_singleTouchables.Remove(touchable);
		if (_capturedTouchable == touchable) _capturedTouchable = null;
	}

	public void Update()
	{
		// This stub reads only Input.touches and has no multi-touch targets. Futile also turns
		// mouse input into touches and sends touches to multi-touchable nodes.
		foreach (Touch unityTouch in Input.touches)
		{
			FTouch touch = new FTouch();
			touch.fingerId = unityTouch.fingerId;
			touch.position = Futile.screen.PixelToPoint(unityTouch.position);

			if (unityTouch.phase == TouchPhase.Began)
			{
				if (_capturedTouchable == null) HandleBegan(touch);
				continue;
			}
			if (_capturedTouchable == null || unityTouch.fingerId != _capturedFingerId) continue;

			FSingleTouchableInterface touchable = _capturedTouchable;
			if (unityTouch.phase == TouchPhase.Moved)
			{
				touchable.HandleSingleTouchMoved(touch);
			}
			else if (unityTouch.phase == TouchPhase.Ended)
			{
				_capturedTouchable = null;
				touchable.HandleSingleTouchEnded(touch);
			}
			else if (unityTouch.phase == TouchPhase.Canceled)
			{
				_capturedTouchable = null;
				touchable.HandleSingleTouchCanceled(touch);
			}
		}
	}

	// Targets that are nodes take part only while on a stage and visible with all their containers.
	private void HandleBegan(FTouch touch)
	{
		List<FSingleTouchableInterface> targets = new List<FSingleTouchableInterface>(_singleTouchables);
		targets.Sort((first, second) => second.touchPriority.CompareTo(first.touchPriority));
		foreach (FSingleTouchableInterface touchable in targets)
		{
			if (!_singleTouchables.Contains(touchable)) continue;
			FNode node = touchable as FNode;
			if (node != null && (node.stage == null || !node.IsAncestryVisible())) continue;
			if (touchable.HandleSingleTouchBegan(touch))
			{
				// A target that left during its own Began keeps no capture.
				if (_singleTouchables.Contains(touchable))
				{
					_capturedTouchable = touchable;
					_capturedFingerId = touch.fingerId;
				}
				return;
			}
		}
	}
}
