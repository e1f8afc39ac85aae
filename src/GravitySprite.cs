/*
 * A sprite that, once Move is called, waits out an optional delay and then falls under constant
 * gravity, moving and spinning by its speeds each frame. It removes itself from its container once
 * it drops below the bottom of the screen. Update is registered when the sprite is added to the
 * stage.
 */
using UnityEngine;
using JalneRen;

public class GravitySprite : FSprite
{
	public float gravity = 500f; /* Gravity in pixels per second per second */
	
	public GravitySprite(string elementName) : base (elementName)
	{
	}

	// ------------------------------------------------------------------------------------------------------------
	public void Move(float xSpeed, float ySpeed, float rotationSpeed, float delay = 0)
	{
		_moving = true;
		_xSpeed = xSpeed;
		_ySpeed = ySpeed;
		_rotationSpeed = rotationSpeed;
		_moveDelay = delay;
	}

	// ------------------------------------------------------------------------------------------------------------
	public override void HandleAddedToStage ()
	{
		ListenForUpdate(Update);
		base.HandleAddedToStage ();
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public virtual void Update()
	{
		// Uses Core.time rather than monsterTime.
		float dt = Core.time;
		if (_moving)
		{
			if (_moveDelay > 0)
			{
				_moveDelay -= dt;
			} else
			{
				// Gravity changes the vertical speed before the position is stepped, so the new
				// speed already counts in this frame.
				_ySpeed -= gravity * dt;
				x += _xSpeed * dt;
				y += _ySpeed * dt;
				rotation += _rotationSpeed * dt;
			}
			// The sprite is removed once y falls below minus half the screen height minus its own
			// height. The check also runs during the delay.
			if (y < -Futile.screen.halfHeight - height)
			{
				RemoveFromContainer();
			}
			
		}
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public float ySpeed
	{
		get { return _ySpeed; }
	}
	
	// ------------------------------------------------------------------------------------------------------------
	protected float _xSpeed;
	protected float _ySpeed;
	float _rotationSpeed;
	bool _moving;
	float _moveDelay;
}
