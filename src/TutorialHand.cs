/*
 * An animated hint hand that points at a target. Reset parks it invisible below the screen in
 * Waiting. Show makes it visible and starts a chain of states: Delay, then Appearing (an elastic
 * ease to the target), then Dropping (the hand sinks toward its shadow while the touch rings fade
 * in), then Idle (a looping wobble). Three ring sprites pulse all the time, a third of a cycle
 * apart, but their alpha is multiplied by _touchAlpha, so they are only visible from Dropping on.
 */
using UnityEngine;

public class TutorialHand : FContainer
{
	private enum TutorialHandStates
	{
		Waiting,
		Delay,
		Appearing,
		Dropping,
		Idle
	}
	
	private TutorialHandStates _state;
	
	/// <summary>
	/// Runs from 0 to 1 within each timed state and is reset at each transition; in Idle it keeps
	/// growing as a sine phase.
	/// </summary>
	private float _progress;
	
	private float _startX;
	private float _startY;
	
	private float _endX;
	private float _endY;
	
	private float _destX;
	private float _destY;
	
	/// <summary>
	/// The hand is drawn up and to the left of the shadow by this distance; shrinking it looks like
	/// a press.
	/// </summary>
	private float _shadowDist;
	
	private FSprite _shadow;
	private FSprite _hand;
	
	private FSprite[] _handTouches;
	private float _handTouchesProgress;
	private float _touchAlpha;
	
	public TutorialHand(float pointAtX, float pointAtY)
	{
		_shadowDist = 15.0f;
		
		_shadow = new FSprite("Hand_Shadow");
		_shadow.alpha = 0.5f;
		AddChild(_shadow);
		
		_touchAlpha = 0.0f;
		
		//Add touches
		_handTouches = new FSprite[3];
		for(int i = 0; i < _handTouches.Length; i++)
		{
			_handTouches[i] = new FSprite("Ring");
			_handTouches[i].color = Color.black;
			_handTouches[i].x = -20.5f;
			_handTouches[i].y = _shadow.height*0.4f;
			AddChild(_handTouches[i]);
		}
		// _touchAlpha is 0 here, so every ring starts fully transparent.
		UpdateTouches();
		
		_hand = new FSprite("Hand");
		AddChild(_hand);
		
		_startX = pointAtX;
		// Starts below the bottom edge by 0.6 hand heights plus the shadow offset, so the hand
		// begins out of view.
		_startY = -Futile.screen.halfHeight - (_hand.height*0.6f) - _shadowDist;
		
		_endX = pointAtX;
		_endY = pointAtY;
		
		Reset();
		
		ListenForUpdate(Update);
	}
	
	public void Reset()
	{
		_shadowDist = 15.0f;
		
		_hand.x = -_shadowDist;
		_hand.y = _shadowDist;
		
		x = _startX;
		y = _startY;
		
		_state = TutorialHandStates.Waiting;
		_progress = 0.0f;
		alpha = 0.0f;
		
		_touchAlpha = 0.0f;
		UpdateTouches();
	}
	
	public void Show()
	{
		alpha = 1.0f;
		_state = TutorialHandStates.Delay;
	}
	
	private void UpdateTouches()
	{
		// The phase wraps past 1 by subtraction, keeping the remainder; Reset also advances it.
		_handTouchesProgress += Core.time*0.5f;
		if(_handTouchesProgress > 1.0f)
		{
			_handTouchesProgress -= 1.0f;
		}
		
		float handAlpha, progressOffset, handScale;
		float originalAlpha = _touchAlpha;
		
		for(int i = 0; i < _handTouches.Length; i++)
		{
			// Example: phase 0.8 with i = 1 gives 1.1333, which wraps to 0.1333.
			progressOffset = _handTouchesProgress + i*0.3333f;
			if(progressOffset > 1.0f)
			{
				progressOffset -= 1.0f;
			}
			
			handScale = NMMath.Lerp(0.0f, 1.0f, NMMath.EaseInSine(progressOffset));
			
			// Alpha rises over the first half of each ring's cycle and falls over the second,
			// while the scale keeps growing.
			if(progressOffset < 0.5f)
			{
				handAlpha = NMMath.EaseOutQuint(progressOffset*2.0f);
			}
			else
			{
				handAlpha = 1.0f - NMMath.EaseInQuart((progressOffset-0.5f)*2.0f);
			}
			
			_handTouches[i].alpha = handAlpha*0.5f*originalAlpha;
			_handTouches[i].scale = handScale*2.0f;
		}
	}
	
	/// <summary>
	/// Height of the hand sprite alone; the shadow and rings are not included.
	/// </summary>
	public float height
	{
		get { return _hand.height; }
	}
	
	public void Update()
	{
		switch(_state)
		{
			case TutorialHandStates.Waiting:
			{
				break;
			}
			case TutorialHandStates.Delay:
			{
				// A rate of 2 makes Delay take half as long as Appearing, which uses a rate of 1.
				_progress += Core.time*2.0f;
				if(_progress >= 1.0f)
				{
					_state = TutorialHandStates.Appearing;
					_progress = 0.0f;
				}
				break;
			}	
			case TutorialHandStates.Appearing:
			{
				_progress += Core.time*1.0f;
				
				x = NMMath.Lerp_ease(_startX, _endX, _progress, EaseMethods.easeMethodOutElastic);
				y = NMMath.Lerp_ease(_startY, _endY, _progress, EaseMethods.easeMethodOutElastic);
				
				if(_progress >= 1.0f)
				{
					// Progress may pass 1 slightly on the last frame, so the elastic ease is
					// sampled just beyond its end once.
					_state = TutorialHandStates.Dropping;
					_progress = 0.0f;
				}
				break;
			}
			case TutorialHandStates.Dropping:
			{
				_progress += Core.time*5.0f;
				
				// Shrinks the hand-to-shadow offset from 15 to 3, at a rate five times faster than
				// Appearing.
				_shadowDist = NMMath.Lerp(15.0f, 3.0f, _progress);
				
				_touchAlpha = NMMath.Lerp_ease(0.0f, 1.0f, _progress, EaseMethods.easeMethodInQuint);
				
				_hand.x = -_shadowDist;
				_hand.y = _shadowDist;
				
				if(_progress >= 1.0f)
				{
					_state = TutorialHandStates.Idle;
					_progress = 0.0f;
				}
				break;
			}
			case TutorialHandStates.Idle:
			{
				_progress += Core.time*2.0f;
				
				// Offsets of ±40 in x and ±25 in y, with y at half the frequency, trace a looping
				// path. Idle never ends on its own; only Reset leaves it.
				x = _endX + Mathf.Sin(_progress)*40.0f;
				y = _endY + Mathf.Sin(_progress*0.5f)*25.0f;
				
				break;
			}
		}
		
		UpdateTouches();
	}
}
