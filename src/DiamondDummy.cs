/*
 * A diamond that flies to the diamond counter after it is collected. Reset sets its start point, a
 * random launch velocity and a spin. Each frame, Update drifts the start point under a downward
 * pull and blends the drawn position from that start point to Core.diamondCollectX/Y. A trail is
 * borrowed from TrailManager on High quality and returned when the diamond leaves the stage.
 * Callers poll IsDone to know when to remove it.
 */
using UnityEngine;
using System;

public class DiamondDummy : FContainer {
	private FSprite _shadow;
	private FSprite _diamond;
	private FSprite _flash;

	private float _startX;
	private float _startY;
	private float _delay;
	private Vector2 _velocity;
	private float _progress;
	private float _doneTime;
	private float _rotationSpeed;

	private Trail _trail;

	public DiamondDummy() {
		_shadow = new FSprite("Diamond_Shadow");
		_shadow.color = Defines.shadowColor;
		_shadow.alpha = Defines.shadowAlpha;
		_shadow.x = Defines.shadowOffsetX;
		_shadow.y = Defines.shadowOffsetY;
		AddChild(_shadow);

		_diamond = new FSprite("Diamond");
		AddChild(_diamond);

		_flash = new FSprite("Diamond_Flash");
		AddChild(_flash);
	}

	/// <summary>
	/// The trail is only used on High quality; on other levels _trail stays null and every trail
	/// step is skipped.
	/// </summary>
	public override void HandleAddedToStage() {
		if(Settings.instance.qualityLevel == QualityLevel.High) {
			_trail = TrailManager.instance.GetDiamondTrail();
			AddChild(_trail);
			_trail.MoveToBack();
		}

		_flash.isVisible = true;
		ListenForUpdate(Update);

		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage() {
		if(_trail != null) {
			// Returns the trail to the shared pool before detaching it, so the next diamond can
			// reuse it.
			TrailManager.instance.PutDiamondTrail(_trail);

			_trail.RemoveFromContainer();
			_trail = null;
		}

		RemoveListenForUpdate();
		base.HandleRemovedFromStage();
	}

	public void Reset(float startX, float startY, float startRotation) {
		// Position
		x = startX;
		y = startY;

		_startX = startX;
		_startY = startY;

		// Init
		scale = 1.0f;
		isVisible = true;

		// Velocity
		Vector2 velocity = new Vector2((Core.touchPos.x - startX), (startY - Core.touchPos.y));
		float angle = RXUtils.GetRadians(velocity);
		_velocity = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle) * 2.0f);
		_velocity *= NMRandom.Range(100.0f, 200.0f);

		_progress = 0.0f;
		_doneTime = 0.0f;
		// A short pause, counted in Core.time, before the flight starts; the flight itself runs on
		// Core.monsterTime.
		_delay = 0.04f;

		// Rotation
		_diamond.rotation = startRotation;
		_shadow.rotation = startRotation;
		_flash.rotation = startRotation;

		_rotationSpeed = NMRandom.Range(-100, 100);
	}

	public bool IsDone() {
		// True about 0.25 s after the diamond arrives and hides, which leaves time for the trail
		// to shrink away.
		return(_doneTime >= 0.25f);
	}

	public void Update() {
		if(_delay > 0.0f) {
			_delay -= Core.time;
		}
		else {
			float oldProgress = _progress;

			// At 2 per unit of monsterTime, the flight takes about 0.5 units. The flash hides once
			// progress passes 0.1.
			_progress += 2.0f * Core.monsterTime;

			if(_progress > 0.1f) {
				_flash.isVisible = false;
			}

			if(_progress >= 1.0f) {
				_progress = 1.0f;
				_doneTime += Core.monsterTime;

				// The oldProgress check makes the hide and trail shrink happen only on the frame
				// the flight finishes.
				if(oldProgress < 1.0f) {
					isVisible = false;

					if(_trail != null) {
						_trail.Shrink();
					}
				}
			}

			// Position
			_velocity.y += 100.0f * Core.monsterTime;
			_startX -= _velocity.x * Core.monsterTime;
			_startY -= _velocity.y * Core.monsterTime;

			// Rotation
			_diamond.rotation += _rotationSpeed * Core.monsterTime;
			_flash.rotation = _diamond.rotation;
			_shadow.rotation = _diamond.rotation;
		}

		// In-cubic easing keeps the diamond near its drifting start early on, then pulls it
		// sharply to the collect point. Scale shrinks from 1 to 0.35 over the same progress.
		x = NMMath.Lerp_clamp_ease(_startX, Core.diamondCollectX, _progress, EaseMethods.easeMethodInCubic);
		y = NMMath.Lerp_clamp_ease(_startY, Core.diamondCollectY, _progress, EaseMethods.easeMethodInCubic);
		scale = NMMath.Lerp_clamp_ease(1.0f, 0.35f, _progress, EaseMethods.easeMethodInCirc);

		if(_trail != null) {
			_trail.StartWidth = _diamond.width * 0.5f;
		}
	}
}
