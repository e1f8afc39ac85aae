/*
 * A monster that travels along its parent path, with a tail drawn along that path and pooled
 * teeth. _positionOffset is its offset along the path, from 0 to 0.9 here. Growing moves the
 * offset toward 0 once the monster is low enough on screen. A hit on the lower half of the tip
 * switches to Shrinking, which pushes the offset out to 0.9. Pause then holds it there before
 * Growing starts again. InitState reads parent.length to lay out the teeth, so the parent must be
 * set first. Each Update places the body, redraws the tail and moves the teeth from the current
 * offset.
 */
using UnityEngine;
using JalneRen;

public enum GrowStates
{
	Idle,
	Growing,
	Pause,
	Shrinking
}

public class Grower : MonsterGizmo
{	
	public Grower() : base (GizmoTypes.Grower)
	{
		var element = Futile.atlasManager.GetElementWithName("Monsters/Grower_Tail");
		// The tail's line thickness is the tail texture's source width; half of it is also the
		// touch tolerance along the path.
		_tailThickness = element.sourceSize.x;
		
		_tail = new FDrawingSprite ("Monsters/Grower_Tail");
		_tail.SetLineThickness (_tailThickness);
		AddChild (_tail);
		
		_eyes = new Eyes ("Monsters/Grower_Eye_Fixed", "Monsters/Grower_Eye", "Monsters/Grower_Eye_Pupil", 
			"Monsters/Grower_Eye_Shine", "Monsters/Gower_Eye_Lid", 10, 4);
		_eyes.nextBlinkTime = 10000;
		_eyes.y = -2;
		AddChild (_eyes);
		
		_toothContainer = new FContainer();
		AddChild (_toothContainer);
		
		_body = new FSprite ("Monsters/Grower");
		AddChild (_body);
		
		// The tip's hit radius is 40% of the body texture width.
		_radius = _body.textureRect.width * 0.4f;
		
		_blinkers.Add (_body);
		_blinkers.Add (_tail); 
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public override void Reset()
	{
		_growState = GrowStates.Idle;
		_velocity = 0;
		
		base.Reset();
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public void InitState()
	{
		// The start state comes from the offset. An offset of 0 or less is Idle. An offset of 0.9
		// or more is Pause with velocity 0.5, which Pause counts down for 0.5 units of
		// monsterTime. Anything between is Growing.
		if (positionOffset <= 0) {
			_growState = GrowStates.Idle;
		} else if (positionOffset >= 0.9f) {
			_growState = GrowStates.Pause;
			_velocity = 0.5f;
		} else {
			_growState = GrowStates.Growing;
			_velocity = 0.5f;
		}
		
		
		// Returns every current tooth to the pool and drops it from _blinkers, so a repeat call
		// does not stack teeth.
		while (_teeth.objects.Count > 0)
		{
			Tooth tooth = _teeth.objects[0];
			_blinkers.Remove (tooth);
			tooth.RemoveFromContainer();
			_teeth.PutObject(tooth);
		}
		
		
		// There is one tooth per 15 units of path length. A length of 100 gives 6 teeth with a
		// step of 1/6, at offsets 0.1, 0.27, 0.43 and so on, alternately mirrored. A length under
		// 15 gives no teeth, and the loop does not run.
		int toothCount = (int)(parent.length / 15);
		float offsetStep = 1.0f / toothCount;
		bool dir = true;
		for (int ii = 0; ii < toothCount; ii++)
		{
			Tooth tooth = _teeth.GetObject ();
			tooth.offset = ii * offsetStep + 0.1f;
			tooth.scaleX = dir ? -1 : 1;
			dir = !dir;
			_toothContainer.AddChild (tooth);
			_blinkers.Add (tooth); 
		}
		
	}

	// ------------------------------------------------------------------------------------------------------------
	public override bool CollidesWith(Vector2 pos)
	{
		Vector2 local = _body.OtherToLocal(stage, pos);
		
		float dist = NMMath.calcSquaredDistance(0,0, local.x, local.y);
		
		// Tip:
		if (dist < _radius * _radius)
		{
			// A hit on the lower half of the tip starts Shrinking and does not count as a
			// collision. A hit on the upper half counts unless the monster is already shrinking.
			if (local.y < 0)
			{
				Blink();
				_growState = GrowStates.Shrinking;
				_velocity = 1;
				return false;
			} else
			{
				if (_growState != GrowStates.Shrinking)
				{
					Blink();
					return true;
				}
			}
			
		}
		
		if (parent != null && parent.points.Length > 1) 
		{
			// test touch to inner path
			float touchOffset = 0;
			// Tests the touch movement from the old to the new position against the path, within
			// half the tail thickness. Only hits at or beyond the current offset count, which is
			// the part the tail covers.
			if (parent.CollidesWithPathOnOffset (pos, Core.touchPosOld, _tailThickness * 0.5f, ref touchOffset))
			{
				if (touchOffset >= _positionOffset)
				{
					Blink();
					return true;
				}
			}
		}
		
		return false;
	}

	// ------------------------------------------------------------------------------------------------------------
	public override void Update()
	{
		UpdateRotation();
		UpdateBlink();
		UpdateStagePos();
		
		if (parent != null) 
		{
			switch (_growState)
			{
			case GrowStates.Idle:
				break;
			case GrowStates.Growing:
				if (_stagePos.y < Core.topVisibleY + 40)
				{
					// Velocity rises by 1 per unit of monsterTime, so the growth speeds up.
					_velocity += Core.monsterTime;
				
					_positionOffset -= Core.monsterTime * _velocity;
					
					if (_positionOffset <= 0)
					{
						_positionOffset = 0;
						_growState = GrowStates.Idle;
					}
				}
				break;
			case GrowStates.Shrinking:
				// Shrinking speeds up twice as fast as growing.
				_velocity += Core.monsterTime * 2;
				
				_positionOffset += Core.monsterTime * _velocity;
				if (_positionOffset > 0.9f)
				{
					_positionOffset = 0.9f;
					// The pause lasts 0.25 units of monsterTime before Growing resumes from 0.9.
					_velocity = 0.25f;
					_growState = GrowStates.Pause;
				}
				break;
			case GrowStates.Pause:
				_velocity -= Core.monsterTime;
				if (_velocity <= 0)
				{
					_positionOffset = 0.9f;
					_velocity = 0;
					_growState = GrowStates.Growing;
				}
				break;
			}
			
			
			// The monster's own position is computed with motionOffset at 0; motionOffset is then
			// set to the current offset.
			parent.motionOffset = 0;
			
			SetPosition(parent.CalcPosition (this));
			
			parent.motionOffset = _positionOffset;
			
			_tail.Reset ();
			
			// Counter-rotates the tail so it is drawn in unrotated path space, relative to the
			// monster's position.
			_tail.rotation = -rotation;
			Vector2 pos = GetPosition();

			if (parent.points.Length > 1) 
			{
				// The tail is drawn backwards from the last path point toward the head and stops
				// at the first point at or before the head offset. It is drawn for paths with two
				// points or more, as CollidesWith tests it.
				_tail.MoveTo (parent.points [parent.points.Length - 1] - pos);
				
				for (int ii = parent.points.Length - 2; ii >= 0; --ii)
				{
					Vector2 point = parent.points[ii];
					float offset = parent.GetOffsetOfPoint(ii);
					if (offset > _positionOffset)
					{
						_tail.LineTo (point - pos);
					} else
					{
						_tail.LineTo (parent.CalcPosition(_positionOffset) - pos);
						break;
					}
				}
			}
			
			_toothContainer.rotation = -rotation;
			
			foreach (Tooth tooth in _teeth.objects)
			{
				// Each tooth keeps its spacing relative to the current offset, clamped to 0 to
				// 0.99, so teeth past the end gather at the path's end.
				float offset = Mathf.Clamp(_positionOffset + tooth.offset, 0, 0.99f);
				tooth.SetPosition(parent.CalcPosition(offset) - pos);
				tooth.rotation = parent.CalcAngle(offset);
			}
		}
	}
	
	// ------------------------------------------------------------------------------------------------------------

	ObjectPool<Tooth> _teeth = new ObjectPool<Tooth>(() => new Tooth());
	FSprite _body;
	FContainer _toothContainer;
	GrowStates _growState;
	float _velocity;
	float _radius;
	FDrawingSprite _tail;
	float _tailThickness;
	
	// ----------------------------------
};
