/*
 * Two monsters animated on each update from _animationOffset. Blowfish cycles open and closed by
 * the fractional part of its offset, blending its body, teeth and eyes between big and small sizes
 * and switching its hit radius. Stretch stretches its body toward three times its normal height
 * while a touch is within reach. It lays its teeth along the stretch and turns toward a
 * touch-derived angle at a limited, smoothed speed. In both, CollidesWith tests the touch in local
 * space and blinks on a hit. For Stretch the same call also records whether the touch is in reach,
 * which the next Update reads.
 */
using UnityEngine;
using JalneRen;
using System.Collections.Generic;

public class Blowfish : MonsterGizmo
{
	public Blowfish() : base (GizmoTypes.Blowfish)
	{
		_teethBig = new FSprite ("Monsters/Blowfish_Teeth_Big");
		AddChild (_teethBig);
		
		_teethSmall = new FSprite ("Monsters/Blowfish_Teeth_Small");
		AddChild (_teethSmall);
		
		
		_bodySmall = new FSprite ("Monsters/Blowfish_Body_Small");
		AddChild (_bodySmall);
		
		_bodyBig = new FSprite ("Monsters/Blowfish_Body_Big");
		AddChild (_bodyBig);
		
		_eyes = new Eyes ("Monsters/Blowfish_Eyes_Fixed", "Monsters/Blowfish_Eyes", "Monsters/Blowfish_Eyes_Pupils", 
			"Monsters/Blowfish_Eyes_Shines", "Monsters/Blowfish_Eyes_Lids", 4, 2.7f);
		AddChild (_eyes);
		
		// This starting radius only holds until the first Update, which replaces it every frame.
		_radius = _teethBig.textureRect.width * 0.45f;
		// The natural sizes are recorded here because Update overwrites the widths and heights.
		_bodySmallW = _bodySmall.width;
		_bodySmallH = _bodySmall.height;
		_bodyBigW = _bodyBig.width;
		_bodyBigH = _bodyBig.height;
		
		_blinkers.Add (_teethSmall);
		_blinkers.Add (_bodySmall);
		_blinkers.Add (_teethBig);
		_blinkers.Add (_bodyBig); 
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public override bool CollidesWith(Vector2 pos)
	{
		Vector2 local = OtherToLocal(stage, pos);
		
		float dist = NMMath.calcSquaredDistance(0,0, local.x, local.y);
		
		if (dist < _radius * _radius)
		{
			Blink();
			return true;
		}
		return false;
	}

	// ------------------------------------------------------------------------------------------------------------
	public override void Update()
	{
		UpdateBlink();
		base.Update ();
		
		UpdateStagePos();
		
		_animationOffset += Core.monsterTime * _animationVelocity;
		
		_openProgress = 0;
		// t is the fractional part of the offset, so each unit is one cycle. From 0 to 0.2 the
		// mouth opens (0 to 1), it stays open until 0.5, closes from 0.5 to 0.7 and stays closed
		// to 1. So t = 0.1 and t = 0.6 both give 0.5.
		float t = _animationOffset - (int)_animationOffset;
		if (t < 0.5f)
		{
			if (t < 0.2f)
			{
				_openProgress = t * 5;
			} else
			{
				_openProgress = 1;
			}
		} else if (t < 0.7f)
		{
			_openProgress = 1 - (t - 0.5f) * 5;
		} else
		{
			_openProgress = 0;
		}
		
		
		
		_eyes.scale = NMMath.Lerp_ease(2, 0.7f, _openProgress, EaseMethods.easeMethodInBack);
		// Both bodies blend from the big size at progress 0 to the small size at 1, while the big
		// body also fades out.
		_bodySmall.width = NMMath.Lerp_ease(_bodyBigW, _bodySmallW, _openProgress, EaseMethods.easeMethodInBack);
		_bodySmall.height = NMMath.Lerp_ease(_bodyBigH, _bodySmallH, _openProgress, EaseMethods.easeMethodInBack);
		_bodyBig.width = NMMath.Lerp_ease(_bodyBigW, _bodySmallW, _openProgress, EaseMethods.easeMethodInBack);
		_bodyBig.height = NMMath.Lerp_ease(_bodyBigH, _bodySmallH, _openProgress, EaseMethods.easeMethodInBack);
		_teethBig.scale = NMMath.Lerp_ease(1, 0.22f, _openProgress, EaseMethods.easeMethodInBack);
		_bodyBig.alpha = NMMath.Lerp_clamp_ease(1, 0, _openProgress, EaseMethods.easeMethodInQuint);
		
		// The hit radius switches at the halfway point: 75% of the small body width when mostly
		// open, 65% of the big body width otherwise.
		if (_openProgress > 0.5f)
		{
			_radius = _bodySmallW * 0.75f;
		} else
		{
			_radius = _bodyBigW * 0.65f;
		}
	}
	// ------------------------------------------------------------------------------------------------------------
	public override void LateUpdate()
	{
		base.LateUpdate();
		
		// All parts take the negative of CalcRotation, so they turn together against the monster's
		// rotation.
		_eyes.rotation = -CalcRotation();
		_bodySmall.rotation = _eyes.rotation;
		_bodyBig.rotation = _eyes.rotation;
		_teethSmall.rotation = _eyes.rotation;
		_teethBig.rotation = _eyes.rotation;
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public float openProgress
	{
		get
		{
			return _openProgress;
		}
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public float bigBodyScale
	{
		get 
		{
			return _bodyBig.scale;
		}
	}
	
	// ------------------------------------------------------------------------------------------------------------
	FSprite _teethSmall;
	FSprite _bodySmall;
	FSprite _teethBig;
	FSprite _bodyBig;
	float _radius;
	float _bodySmallW;
	float _bodySmallH;
	float _bodyBigW;
	float _bodyBigH;
	float _openProgress;
	
	// ----------------------------------
};

public class Stretch : MonsterGizmo
{
	public Stretch() : base (GizmoTypes.Stretch)
	{
		_toothTop = new FSprite ("Monsters/Stretch_Tooth_Top");
		AddChild (_toothTop);
		
		
		_toothBottom = new FSprite ("Monsters/Stretch_Tooth_Bottom");
		AddChild (_toothBottom);
		
		// There are four tooth strips; only the first shows until the body stretches.
		for (int ii = 0; ii < 4; ii++)
		{
			FSprite teeth = new FSprite ("Monsters/Stretch_Teeth");
			AddChild (teeth);
			_teeth.Add (teeth);
			
			if (ii > 0) {
				teeth.alpha = 0;
			}
		}
		
		FAtlasElement element = Futile.atlasManager.GetElementWithName("Monsters/Stretch_Body");
		
		// Futile's slice sprite keeps 20-pixel top and bottom insets unstretched while the height
		// changes.
		_body = new FSliceSprite("Monsters/Stretch_Body", element.sourceSize.x, element.sourceSize.y, 20, 0, 20, 0);
		AddChild (_body);
		
		_heightNormal = _body.height;
		_heightMax = _body.height * 3;
		
		_eyes = new Eyes ("Monsters/Stretch_Eyes_Fixed", "Monsters/Stretch_Eyes", "Monsters/Stretch_Eyes_Pupils", 
			"Monsters/Stretch_Eyes_Shines", "Monsters/Stretch_Eyes_Lids", 4, 2.7f);
		_eyes.y = 5;
		AddChild (_eyes);
		
		_mouth = new FSprite ("Monsters/Stretch_Mouth");
		_mouth.y = -8;
		AddChild (_mouth);
		_mouthOpen = new FSprite ("Monsters/Stretch_Mouth_Open");
		_mouthOpen.y = -8;
		AddChild (_mouthOpen);
		
		_radius = _body.textureRect.width * 0.45f;
		
		_blinkers.Add (_body); 
		_blinkers.Add (_toothTop);
		_blinkers.Add (_toothBottom);
		_blinkers.Add (_mouth);
		foreach (FSprite teeth in _teeth)
		{
			_blinkers.Add (teeth);
		}
	}
	
	// ------------------------------------------------------------------------------------------------------------
	static float _maxRotationSpeed = 170;
	
	// ------------------------------------------------------------------------------------------------------------
	public override void Reset()
	{
		_playerInReach = false;
		base.Reset();
	}

	// ------------------------------------------------------------------------------------------------------------
	public override bool CollidesWith(Vector2 pos)
	{
		Vector2 local = OtherToLocal(stage, pos);
		
		float dist = NMMath.calcSquaredDistance(0,0, local.x, local.y);
		
		_playerInReach = false;
		
		// The reach circle is twelve times the body radius, compared squared against a squared
		// distance.
		if (dist < _radius * 12 * _radius * 12)
		{
			_playerInReach = true;
		}

		Rect box = _body.textureRect;
		// The hit box is 25% wider than the texture, an eighth on each side, and follows the
		// current stretched height plus 20.
		box.x -= box.width * 0.125f;
		box.width *= 1.25f;
		
		box.height = _body.height + 20;
		
		if (box.Contains (local))
		{
			Blink();
			return true;
		}
		
		return false;
	}

	// ------------------------------------------------------------------------------------------------------------
	public override void Update()
	{
		UpdateBlink();
		base.Update ();
		
		UpdateStagePos();
		
		if (_playerInReach)
		{
			// The offset moves toward 1 while the touch is in reach and toward 0 otherwise, at
			// rates of 4 and 2 times monsterTime.
			_animationOffset = NMMath.Merge(_animationOffset, 1, 4 * Core.monsterTime);
		} else
		{
			_animationOffset = NMMath.Merge(_animationOffset, 0, 2 * Core.monsterTime);
		}	
		
		_body.height = NMMath.Lerp(_heightNormal, _heightMax, NMMath.EaseInOutSine(_animationOffset));
		// The anchor keeps the top edge at half the normal height above the origin. With a normal
		// height of 40 stretched to 120, anchorY is (120 - 20) / 120 = 0.83, so 20 of the body
		// sits above the origin and 100 below.
		_body.anchorY = (_body.height - _heightNormal * 0.5f) / _body.height;
		// The bottom tooth drops by the extra height, which is 80 in that example.
		_toothBottom.y = -(_body.height - _heightNormal);
		
		_mouthOpen.scaleY = NMMath.EaseInOutSine(_animationOffset);
		_mouthOpen.y = _mouth.y - _mouthOpen.height * 0.5f;
		// The closed mouth fades out over the first fifth of the offset: alpha is 1 at 0 and 0 at
		// 0.2.
		_mouth.alpha = 1 - _animationOffset * 5;
		
		float tCenter = 0;
		float tBottom = -(_body.height - _heightNormal);
		// With four strips the step is 1/3, so the teeth sit at 0, 1/3, 2/3 and all of the way
		// down to the bottom. The extra strips show whenever the offset is above 0.
		float step = 1.0f / (_teeth.Count - 1);
		for (int ii = 0; ii < _teeth.Count; ii++)
		{
			_teeth[ii].y = NMMath.Lerp(tCenter, tBottom, step * ii);
			if (ii > 0) {
				_teeth[ii].alpha = _animationOffset <= 0 ? 0 : 1;
			}
		}
		
	}
	
	protected override void UpdateRotation ()
	{
		// Targets the angle of the vector from the touch to this monster, corrected for the
		// parent's rotation and shifted by 90 degrees.
		Vector2 pos = LocalToStage (Vector2.zero);
		Vector2 dir = new Vector2 (pos.x - Core.touchPos.x, pos.y - Core.touchPos.y);
		
		float newAngle = RXUtils.GetAngle (dir) - parent.rotation + 90;
		
		newAngle = RXMath.Mod (newAngle, 360);
		
		float myAngle = RXMath.Mod (rotation, 360);
		
		// Within 1 degree it snaps to the target, which stops jitter around it.
		if (Mathf.Abs (myAngle - newAngle) < 1)
		{
			rotation = newAngle;
		} else
		{
			float maxSpeed = _animationOffset > 0 ? _maxRotationSpeed : _maxRotationSpeed * 2;
			float diff = Mathf.Abs (myAngle - newAngle);
			// Picks the shorter way round. From 350 toward 10 the difference is 340, so the speed
			// stays positive and the rotation passes 360 to reach 10.
			if (myAngle < newAngle)
			{
				if (diff > 180)
				{
					maxSpeed = -maxSpeed;
				}
			} else
			{
				if (diff < 180)
				{
					maxSpeed = -maxSpeed;
				}
			}
			
			// SmoothDamp eases the current speed toward the signed cap with a smooth time of 0.1,
			// keeping its state in _rotationVelocity.
			_rotationSpeed = Mathf.SmoothDamp (_rotationSpeed, maxSpeed, ref _rotationVelocity, 0.1f);
			
			rotation += _rotationSpeed * Core.monsterTime;
		}
	}

	// ------------------------------------------------------------------------------------------------------------
	public override void LateUpdate()
	{
		base.LateUpdate();
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public float anchorBodyY
	{
		get
		{
			return _body.anchorY;
		}
	}
	
	public float bodyHeight
	{
		get
		{
			return _body.height;
		}
	}
	
	// ------------------------------------------------------------------------------------------------------------
	List<FSprite> _teeth = new List<FSprite>();
	FSliceSprite _body;
	float _radius;
	FSprite _toothTop;
	FSprite _toothBottom;
	FSprite _mouth;
	FSprite _mouthOpen;
	float _heightNormal;
	float _heightMax;
	bool _playerInReach;
	float _rotationSpeed;
	float _rotationVelocity;
};
