/*
 * Wraps a GameObject carrying a trail effect made by MmmFingers2Main, which has a separate factory
 * for the "Diamond" id. Update moves the node toward Core.touchPos with SmoothDamp; smoothing
 * tightens and the speed cap rises as the gap grows. Shrink makes Update ease the trail's time to
 * zero. Reset undoes this by clearing the trail, restoring the recorded time and width, restarting
 * particles and snapping to the touch.
 */
using UnityEngine;

public class Trail : FGameObjectNode
{
	public bool followTouch = true;
		
	private GameObject _trailGO;
	private TrailRenderer _trailRenderer;
	/// <summary>
	/// Recorded once in SetupTrail; these stay 0 when the object has no TrailRenderer.
	/// </summary>
	private float _originalTime;
	private float _originalStartWidth;
	
	private bool _shrinking;
	
	private float _rotationVelocity;
	private Vector2 trailPos;
	private Vector2 trailVelocity;
	
	public Trail(TrailInfo trailInfo)
	{
		SetupTrail(trailInfo);
	}
	
	public void Destroy()
	{
		Object.Destroy(gameObject);
	}
	
	public void Reset()
	{
		if(_trailRenderer != null)
		{
			_trailRenderer.Clear();
			_trailRenderer.time = _originalTime;
			_trailRenderer.startWidth = _originalStartWidth;
		}
		
		ParticleSystem particles = _trailGO.GetComponent<ParticleSystem>();
		if(particles != null)
		{
			particles.Play(true);
		}
		
		x = Core.touchPos.x;
		y = Core.touchPos.y;
		
		// Zeroing the velocity stops SmoothDamp from carrying motion over from the previous use.
		trailPos = new Vector2(x, y);
		trailVelocity = Vector2.zero;
		
		_shrinking = false;
	}
	
	public void RemoveParticleSystem()
	{
		ParticleSystem particles = _trailGO.GetComponent<ParticleSystem>();
		if(particles != null)
		{
			particles.Stop(true);
		}
	}
	
	public void Shrink()
	{
		_shrinking = true;
	}
	
	private void SetupTrail(TrailInfo trailInfo)
	{
		_trailGO = null;
		
		// Equals is called on trailId, so a null id throws here.
		if(trailInfo.trailId.Equals("Diamond"))
		{
			_trailGO = MmmFingers2Main.instance.CreateDiamondTrail();
		}
		else
		{
			_trailGO = MmmFingers2Main.instance.CreateTrail(trailInfo.trailId);
		}
		
		_trailRenderer = _trailGO.GetComponent<TrailRenderer>();
		if(_trailRenderer != null)
		{
			_originalTime = _trailRenderer.time;
			_originalStartWidth = _trailRenderer.startWidth;
		}
		
		Init(_trailGO, true, false, false);
		
		x = Core.touchPos.x;
		y = Core.touchPos.y;
	}
	
	public void Update()
	{
		if(followTouch)
		{
			float touchDist = NMMath.calcDistance(trailPos.x, trailPos.y, Core.touchPos.x, Core.touchPos.y);
			
			// The factor touchDist/50 is clamped to 0..1. At a distance of 0 it selects smoothTime
			// 0.05 and maxSpeed 1; at any distance of 50 or more it selects 0.002 and 100000.
			float smoothTime = NMMath.Lerp(0.05f, 0.002f, Mathf.Clamp01(touchDist/50.0f));
			float maxSpeed = NMMath.Lerp(1.0f, 100000.0f, Mathf.Clamp01(touchDist/50.0f));
			trailPos = Vector2.SmoothDamp(trailPos, Core.touchPos, ref trailVelocity, smoothTime, maxSpeed, Time.deltaTime);

			x = trailPos.x;
			y = trailPos.y;
		}
		
		if(_shrinking && _trailRenderer != null)
		{
			// The easing stops once time reaches zero.
			if(_trailRenderer.time > 0.0f)
			{
				_trailRenderer.time = NMMath.Merge(_trailRenderer.time, 0.0f, 5.0f * Core.time);
			}
		}
	}
	
	public float StartWidth
	{
		// Without a TrailRenderer the getter returns 0 and the setter does nothing.
		get{
			if(_trailRenderer != null)
			{
				return _trailRenderer.startWidth;
			}
			return 0.0f;
		}
		set{
			if(_trailRenderer != null)
			{
				_trailRenderer.startWidth = value;
			}
		}
	}
}
