using UnityEngine;

/// <summary>
/// Small animated sample of a trail: a finger draws the trail along a figure eight on a round
/// backdrop. With showLock set, a locked trail gets a lock on top until Unlock is called. The
/// random choice has no trail of its own and shows a question mark instead.
/// </summary>
public class TrailPreview : FContainer
{
	public const float SIZE = 180.0f;

	private Trail _trail;
	private FSprite _random;
	private FSprite _hand;
	private FSprite _lock;

	private float _progress;

	public TrailPreview(TrailInfo trailInfo, bool showLock)
	{
		FSprite backdrop = new FSprite("Circle");
		backdrop.color = Color.black;
		backdrop.alpha = 0.2f;
		backdrop.width = SIZE;
		backdrop.height = SIZE;
		AddChild(backdrop);

		if (trailInfo.trailId.Equals("Random"))
		{
			_random = new FSprite("Random");
			_random.color = Defines.textColor;
			AddChild(_random);
		}
		else
		{
			_trail = new Trail(trailInfo);
			_trail.followTouch = false;
			AddChild(_trail);
		}

		_hand = new FSprite("Hand_Small");
		AddChild(_hand);

		if (showLock && !trailInfo.unlocked)
		{
			_lock = new FSprite("Lock");
			_lock.color = Defines.textColor;
			_lock.x = SIZE * 0.35f;
			_lock.y = SIZE * 0.35f;
			AddChild(_lock);
		}

		// Each preview starts at another point of the path, so neighbours do not move in step.
		_progress = NMRandom.Float(Mathf.PI * 2.0f);
		UpdatePath();

		ListenForUpdate(Update);
	}

	/// <summary>
	/// Pops the lock away once the trail has been bought.
	/// </summary>
	public void Unlock()
	{
		if (_lock != null)
		{
			Go.to(_lock, 0.3f, new TweenConfig().floatProp("scale", 0.0f).setEaseType(EaseType.BackIn).removeWhenComplete());
			_lock = null;
		}
	}

	private void UpdatePath()
	{
		// A figure eight inside the backdrop, one loop in about three seconds.
		float radius = SIZE * 0.3f;
		float px = Mathf.Sin(_progress) * radius;
		float py = Mathf.Sin(_progress * 2.0f) * radius * 0.5f;

		if (_trail != null)
		{
			_trail.x = px;
			_trail.y = py;
		}

		// The hand is drawn with its fingertip at the trail's head.
		_hand.x = px;
		_hand.y = py - _hand.height * 0.5f;
		_hand.rotation = px * 0.2f;

		if (_random != null)
		{
			_random.rotation = Mathf.Sin(_progress * 3.0f) * 10.0f;
		}
	}

	private void Update()
	{
		_progress += Core.time * 2.0f;
		UpdatePath();
	}
}
