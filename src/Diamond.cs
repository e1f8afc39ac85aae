/*
 * A collectible diamond that waggles, plays a shine flipbook and shows random sparkles on each
 * update, and is collected when a touch lands inside a circle around its sprite. While the diamond
 * is Idle, CollidesWith checks the touch against a radius taken from the texture width. A hit
 * tells DiamondBar.instance, hides the sprites and switches to Done, after which every test fails
 * until Reset. The seven shine frames sit in a static list that all diamonds share.
 */
using UnityEngine;
using JalneRen;
using System.Collections.Generic;

public enum DiamondStates
{
	Idle,
	Done
}

public class Diamond : MonsterGizmo
{
	public Diamond() : base (GizmoTypes.Diamond)
	{			
		_diamond = new FSprite ("Diamond");
		AddChild (_diamond);
		
		// The collision radius is 60% of the texture width; CollidesWith compares it squared
		// against a squared distance.
		_radius = _diamond.textureRect.width * 0.6f;
		
		_shine = new FSprite ("Shine_0");
		_shine.alpha = 0.65f;
		AddChild (_shine);
		
		_sparkle = new FSprite("Particles/Sparkle");
		_sparkle.isVisible = false;
		AddChild(_sparkle);

		// The list is static, so only the first diamond built fills it with Shine_0 to Shine_6,
		// and later constructors skip this step.
		if (_shineElements.Count <= 0)
		{
			for (int ii = 0; ii < 7; ii++)
			{
				_shineElements.Add(Futile.atlasManager.GetElementWithName("Shine_" + ii));
			}
		}
		
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public override void Reset()
	{
		_diamondState = DiamondStates.Idle;
		scale = 1;
		_diamond.isVisible = true;
		base.isVisible = true;
		// The shine stays hidden until Update finds _shineTimer below zero.
		_shine.isVisible = false;
		_shining = false;
		_shineProgress = 0;
		
		_sparkling = false;
		_sparkle.isVisible = false;
		
		base.Reset();
	}

	// ------------------------------------------------------------------------------------------------------------
	public override bool CollidesWith(Vector2 pos)
	{
		if (_diamondState != DiamondStates.Idle) { return false; }
		
		// Moves the stage point into the diamond sprite's own space, so its centre is the origin.
		Vector2 local = _diamond.OtherToLocal(stage, pos);
		
		float dist = NMMath.calcSquaredDistance(0,0, local.x, local.y);
		
		if (dist < _radius * _radius)
		{
			DiamondBar.instance.DiamondCollected(this);
			
			base.isVisible = false;
			_diamond.isVisible = false;
			shadow.isVisible = false;
			_sparkle.isVisible = false;
			
			_diamondState = DiamondStates.Done;
		}
		// A collection also returns false, so the caller never sees a diamond as a collision.
		return false;
	}

	// ------------------------------------------------------------------------------------------------------------
	public override void Update()
	{
		base.Update ();
		
		UpdateStagePos();
		
		if (_sparkling)
		{
			// At speed 2 a sparkle ends once monsterTime has added up to 0.5.
			_sparkleProgress += Core.monsterTime * 2;
			_sparkle.alpha = Mathf.Clamp01(NMMath.C_curve(_sparkleProgress));
			_sparkle.scale = NMMath.Lerp(0.5f * _sparkleSize, 1.0f * _sparkleSize, NMMath.C_curve(_sparkleProgress));
			_sparkle.rotation += _sparkleRotationSpeed * Core.monsterTime;
			if (_sparkleProgress >= 1)
			{
				_sparkling = false;
				_sparkle.isVisible = false;
			}
		} else
		{
			// Each update with no sparkle running has an 8 in 100 chance to start one.
			if (NMRandom.Int(100) < 8)
			{
				_sparkling = true;
				_sparkleProgress = 0;
				_sparkleRotationSpeed = NMRandom.Range(20.0f, 40.0f) * NMRandom.PlusMin();
				_sparkleSize = NMRandom.Range(0.8f, 1);
				_sparkle.isVisible = true;
				_sparkle.alpha = 0;
				
				// Places the sparkle at a random point within the middle 80% of the diamond's
				// width and height.
				_sparkle.x = NMRandom.Range(-_diamond.width * 0.4f, _diamond.width * 0.4f);
				_sparkle.y = NMRandom.Range(-_diamond.height * 0.4f, _diamond.height * 0.4f);
				
			}
		}
		
		
		
		
		// Mathf.Cos takes radians, so the angle advances 3 radians per unit of monsterTime and the
		// rotation swings between -10 and 10.
		_waggleProgress += 3 * Core.monsterTime;
		
		// waggle:
		_diamond.rotation = Mathf.Cos(_waggleProgress) * 10;
		_shine.rotation = _diamond.rotation;
		
		if (_shining)
		{
			_shineProgress += Core.monsterTime * 5;
			_shineProgress = Mathf.Clamp01(_shineProgress);
			// The cast truncates, so with 7 frames a progress of 0.5 gives Lerp(0, 6, 0.5) = 3,
			// and frame 6 shows only at progress 1; the clamp above keeps the index in range.
			int idx = (int)NMMath.Lerp(0, _shineElements.Count - 1, _shineProgress);
			_shine.element = _shineElements[idx];
			
			if (_shineProgress >= 1)
			{
				_shining = false;
				_shine.isVisible = false;
			}
		} else
		{
			_shineTimer -= Core.monsterTime;
			if (_shineTimer < 0)
			{
				_shine.isVisible = true;
				_shining = true;
				_shineProgress = 0;
				// The next shine starts after a random 0.5 to 2 units of monsterTime.
				_shineTimer = NMRandom.Range(0.5f, 2);
			}
		}
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public override float GetShadowRotation()
	{
		// The shadow turns with the waggle.
		return _diamond.rotation;
	}

	// ------------------------------------------------------------------------------------------------------------
	FSprite _diamond;
	FSprite _shine;
	FSprite _sparkle;
	bool _sparkling;
	float _sparkleProgress;
	float _sparkleRotationSpeed;
	float _sparkleSize;
	bool _shining;
	float _shineProgress;
	float _shineTimer;
	float _radius;
	DiamondStates _diamondState;
	float _waggleProgress;
	static List<FAtlasElement> _shineElements = new List<FAtlasElement>();
};
