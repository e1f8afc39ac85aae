/*
 * Two gizmos that act in every pre-update while on the stage. ModifierFloat writes a computed
 * float into a named public property of its parent through reflection. ModifierMovePoint moves one
 * point of a target path to its own stage position. PreUpdate returns early until SetupModifier
 * has given each gizmo its name or target. The listener is added on entering the stage and removed
 * on leaving it.
 */
using System.Reflection;
using UnityEngine;
using JalneRen;

public class ModifierFloat : Gizmo
{
	public ModifierFloat () : base(GizmoTypes.ModifierFloat)
	{
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public void SetupModifier(string propName, float minValue, float maxValue, float speed, float offset, JalneRen.PathMotionTypes motionType)
	{
		_propName = propName;
		_minValue = minValue;
		_maxValue = maxValue;
		_speed = speed;
		_offset = offset;
		_motionType = motionType;
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public override void HandleAddedToStage ()
	{
		ListenForPreUpdate(PreUpdate);
		base.HandleAddedToStage ();
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public override void HandleRemovedFromStage ()
	{
		RemoveListenForPreUpdate();
		base.HandleRemovedFromStage ();
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public void PreUpdate()
	{
		if (parent == null) { return; }
		if (_propName == null) { return; }
		
		// The property is looked up by name on every call; if the parent has no public property
		// with this name, nothing happens.
		var propInfo = parent.GetType().GetProperty(_propName);
		
		if (propInfo != null) 
		{ 
			float value = CalcValue(_minValue, _maxValue, _speed, _offset, _motionType);

			// Convert.ChangeType turns the float into the property's type, so an int property gets
			// 2.6 rounded to 3. A type that cannot take a float throws.
			propInfo.SetValue ( parent, System.Convert.ChangeType( value, propInfo.PropertyType), null );
		}
	}
	
	// ------------------------------------------------------------------------------------------------------------
	string _propName;
	float _minValue;
	float _maxValue;
	float _speed;
	float _offset;
	JalneRen.PathMotionTypes _motionType;
}


public class ModifierMovePoint : Gizmo
{
	public ModifierMovePoint() : base(GizmoTypes.ModifierMovePoint)
	{
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public void SetupModifier(Path target, int pointIdx)
	{
		_target = target;
		_pointIdx = pointIdx;
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public override void HandleAddedToStage ()
	{
		ListenForPreUpdate(PreUpdate);
		base.HandleAddedToStage ();
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public override void HandleRemovedFromStage ()
	{
		RemoveListenForPreUpdate();
		base.HandleRemovedFromStage ();
	}
	
	// ------------------------------------------------------------------------------------------------------------
	public void PreUpdate()
	{
		if (parent == null) { return; }
		if (_target == null) { return; }
		
		Vector2 pos = GetPosition();
		// Converts the gizmo's position from its parent's space into stage space before moving the
		// path point.
		pos = parent.LocalToOther(pos, stage);
		
		_target.MovePoint(_pointIdx, pos);
	}
	
	// ------------------------------------------------------------------------------------------------------------
	Path _target;
	int _pointIdx;
}
