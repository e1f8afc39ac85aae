/*
 * Animates a tray holding two buttons through Closed, Appearing, Open and Disappearing, driven by
 * Update, which the constructor registers for per-frame calls using Core.time. Open starts the
 * appear animation, where a black background widens and the buttons fade in. Close starts the
 * reverse. The Open state itself does nothing each frame, so the tray just holds its final look.
 */
using UnityEngine;

public enum OnlineButtonsTrayStates
{
	Closed,
	Appearing,
	Open,
	Disappearing
}

public class OnlineButtonsTray : FContainer
{
	private OnlineButtonsTrayStates _state;
	private float _progress;
	private FSliceSprite _background;
	private float _backgroundWidth;
	private FSpacer _spacer;
	
	private FButtonScale _buttonLeaderboard;
	private FButtonScale _buttonAchievents;
	
	private float _xPos;
	private float _yPos;
	
	public OnlineButtonsTray(FButtonScale buttonLeaderboard, FButtonScale buttonAchievents)
	{
		// The passed buttons are reparented into an internal horizontal spacer.
		_buttonLeaderboard = buttonLeaderboard;
		_buttonAchievents = buttonAchievents;
		
		_background = new FSliceSprite("Blank", 100, 100, 10, 10, 10, 10);
		_background.color = Color.black;
		_background.alpha = 0;
		AddChild(_background);
		
		_spacer = new FSpacer(FSpacerType.Horizontal, false);
		_spacer.spacing = Defines.GUI_SPACING;
		_spacer.marginLeft = Defines.GUI_SPACING * 7;
		
		//Add buttons
		
		_spacer.AddChild(_buttonLeaderboard);
		_spacer.AddChild(_buttonAchievents);
		
		// The layout is computed once here. Open later reads _spacer.width to size the background,
		// 20 narrower than the spacer.
		_spacer.UpdatePositions();
		
		AddChild(_spacer);
		
		_state = OnlineButtonsTrayStates.Closed;
		
		ListenForUpdate(Update);
	}
	
	/// <summary>
	/// Snaps straight to Closed with everything invisible, with no animation.
	/// </summary>
	public void Reset()
	{
		_buttonLeaderboard.alpha = 0;
		_buttonAchievents.alpha = 0;
		_background.alpha = 0;
		_state = OnlineButtonsTrayStates.Closed;
		_progress = 0;
	}
	
	/// <summary>
	/// Open restarts from any state, even halfway through disappearing, with the width and alphas
	/// set back to zero.
	/// </summary>
	public void Open(float xPos, float yPos)
	{
		//Set button alphas to 0
		_buttonLeaderboard.alpha = 0;
		_buttonAchievents.alpha = 0;
		
		//Get background width
		_backgroundWidth = _spacer.width - 20;
		
		_background.width = 0;
		_background.height = _buttonLeaderboard.sprite.height - 10;
		_background.alpha = 0;
		
		_xPos = xPos;
		_yPos = yPos;
		
		_state = OnlineButtonsTrayStates.Appearing;
		_progress = 0;
	}
	
	public void Close()
	{
		// Close has no effect while the tray is already Closed or Disappearing.
		if (_state == OnlineButtonsTrayStates.Appearing || _state == OnlineButtonsTrayStates.Open)
		{
			_state = OnlineButtonsTrayStates.Disappearing;
			_progress = 0;
		}
	}
	
	public void Update()
	{
		switch (_state)
		{
			case OnlineButtonsTrayStates.Closed:
				break;
			case OnlineButtonsTrayStates.Appearing:
				// A rate of 3 makes each transition last about a third of a time unit.
				_progress += Core.time * 3;
				_background.width = NMMath.Lerp_ease(0, _backgroundWidth, _progress, EaseMethods.easeMethodInOutSine);
				_background.alpha = NMMath.Lerp_ease(0, 0.2f, _progress, EaseMethods.easeMethodOutQuint);
				
				// The buttons fade in only during the second half. For example, progress 0.75
				// gives alpha 0.5.
				if (_progress > 0.5f)
				{
					float alpha = (_progress - 0.5f) * 2;
					_buttonAchievents.alpha = alpha;
					_buttonLeaderboard.alpha = alpha;
				}
				
				// Each frame, the container is placed half the current background width past xPos,
				// so the tray widens rightward from xPos.
				x = _xPos + _background.width * 0.5f;
				y = _yPos;
				
				if (_progress >= 1)
				{
					_state = OnlineButtonsTrayStates.Open;
					_progress = 0;
				}
				
				break;
			case OnlineButtonsTrayStates.Disappearing:
				_progress += Core.time * 3;
				_background.width = NMMath.Lerp_ease(_backgroundWidth, 0, _progress, EaseMethods.easeMethodInOutSine);
				_background.alpha = NMMath.Lerp_ease(0.2f, 0, _progress, EaseMethods.easeMethodOutQuint);
				
				// The buttons fade out during the first half. Progress 0.25 gives 0.5, and the
				// alpha stays at zero from 0.5 onward.
				float iAlpha = Mathf.Clamp01(1 - _progress * 2);
				_buttonAchievents.alpha = iAlpha;
				_buttonLeaderboard.alpha = iAlpha;
				
				x = _xPos + _background.width * 0.5f;
				y = _yPos;
				
				if (_progress >= 1)
				{
					// All alphas are set to zero explicitly before the state returns to Closed.
					_background.alpha = 0;
					_buttonAchievents.alpha = 0;
					_buttonLeaderboard.alpha = 0;
					_state = OnlineButtonsTrayStates.Closed;
					_progress = 0;
				}
				
				break;
		}
	}

	public OnlineButtonsTrayStates state
	{
		get
		{
			return _state;
		}
	}
}
