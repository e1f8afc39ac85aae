using System.Collections.Generic;

/// <summary>
/// Keeps the trail nodes so their GameObjects are made once: one player trail per trail id, and a
/// pool of diamond trails lent to flying diamonds. The kept trails must outlive their removal from
/// the stage, so their GameObjects are not destroyed then.
/// </summary>
public class TrailManager
{
	private static TrailManager _instance;

	public static TrailManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new TrailManager();
			}
			return _instance;
		}
	}

	private const string _diamondTrailId = "Diamond";

	private Dictionary<string, Trail> _trails = new Dictionary<string, Trail>();
	private ObjectPool<Trail> _diamondTrails = new ObjectPool<Trail>(CreateDiamondTrail);

	/// <summary>
	/// The finger trail for this trail id, cleared and snapped to the finger. The caller adds it to
	/// a layer, updates it and removes it again at the end of the game.
	/// </summary>
	public Trail GetTrail(TrailInfo trailInfo)
	{
		Trail trail;
		if (!_trails.TryGetValue(trailInfo.trailId, out trail))
		{
			trail = new Trail(trailInfo);
			trail.shouldDestroyOnRemoveFromStage = false;
			_trails.Add(trailInfo.trailId, trail);
		}
		trail.Reset();
		return trail;
	}

	/// <summary>
	/// A diamond trail sits at the diamond's origin instead of following the finger, and updates
	/// itself while on stage so that Shrink takes effect.
	/// </summary>
	public Trail GetDiamondTrail()
	{
		Trail trail = _diamondTrails.GetObject();
		trail.Reset();
		trail.x = 0.0f;
		trail.y = 0.0f;
		return trail;
	}

	public void PutDiamondTrail(Trail trail)
	{
		_diamondTrails.PutObject(trail);
	}

	private static Trail CreateDiamondTrail()
	{
		TrailInfo trailInfo = new TrailInfo();
		trailInfo.trailId = _diamondTrailId;

		Trail trail = new Trail(trailInfo);
		trail.shouldDestroyOnRemoveFromStage = false;
		trail.followTouch = false;
		trail.ListenForUpdate(trail.Update);
		return trail;
	}
}
