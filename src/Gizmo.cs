/*
 * A base for objects placed along a level path: it stores how rotation and animation are driven
 * and, in each Update, first recomputes rotation and then takes its position from the parent Path
 * when one is set. Rotation offsets are kept in turns and multiplied by 360, and CalcRotation adds
 * the parent's rotation to give the total. CalcValue lets subclasses turn the shared pulse clocks
 * on Core into a value between two bounds. Reset returns a gizmo to a fixed, unparented,
 * non-obsolete state.
 */
using UnityEngine;
using JalneRen;

public enum GizmoTypes
{
    Path,
    Block,
    Saw,
    Blade,
    Follower,
    Dropper,
    Grower,
    Blowfish,
    Stretch,
    Diamond,
    ModifierFloat,
    ModifierMovePoint,
    ContraptionEnd,
    LevelEnd,
    ScoreMarker
}

/// <summary>
/// Selects which formula UpdateRotation uses.
/// </summary>
public enum GizmoRotationTypes
{
    Fixed,
    Normal,
    Phased,
    Leveled,
    Path,
    Wiggle
}

public class Gizmo : FContainer
{
    /// <summary>
    /// Rotation offset in turns, so 0.25 means 90 degrees.
    /// </summary>
    protected float _rotationOffset;
    private float _rotationPhaseOffset;
    private float _rotationVelocity;
    private float _rotationWiggleAngle;
    private GizmoRotationTypes _rotationType;
    
    protected float _animationOffset;
    protected float _animationVelocity;

    /// <summary>
    /// Path that places and rotates this gizmo; while null, Update leaves the position alone.
    /// </summary>
    public Path parent;
    /// <summary>
    /// Position along the parent path, passed to CalcAngle for Path rotation.
    /// </summary>
    protected float _positionOffset;
    
    protected GizmoTypes _gizmoType;
    private bool _obsolete;

    public Gizmo(GizmoTypes gizmoType)
    {
        _gizmoType = gizmoType;
    }

    public virtual void Reset()
    {
        // RESETTING
        ResetRotation(GizmoRotationTypes.Fixed, 0.0f, 0.0f);
        _rotationPhaseOffset = 0.0f;
        // Default wiggle amplitude of 10 degrees.
        _rotationWiggleAngle = 10.0f;
        _positionOffset = 0.0f;
        _animationOffset = 0.0f;
        _animationVelocity = 0.0f;
        _rotation = 0.0f;
        parent = null;
        _obsolete = false;
    }

    public void ResetRotation(GizmoRotationTypes rotationType, float rotationOffset, float rotationVelocity)
    {
        _rotationOffset = rotationOffset;
        _rotationVelocity = rotationVelocity;
        _rotationType = rotationType;
    }

    public void ResetAnimation(float animationOffset, float animationVelocity)
    {
        _animationOffset = animationOffset;
        _animationVelocity = animationVelocity;
    }

    /// <summary>
    /// Maps the motion type to a fraction, wraps it into [0,1) and lerps between the bounds. None
    /// and Follow use only the offset; Loop and Phased scale a Core pulse by speed and add the
    /// offset.
    /// </summary>
    protected float CalcValue(float minValue, float maxValue, float speed, float offset, PathMotionTypes motionType)
    {
        float fraction = 0.0f;

        switch (motionType)
        {
            case PathMotionTypes.None:
                fraction = offset;
                break;

            case PathMotionTypes.Loop:
                fraction = Core.pulse_normal * speed + offset;
                break;

            case PathMotionTypes.Phased:
                fraction = Core.pulse_phased * speed + offset;
                break;

            // Beat spends the first half of each cycle on the C_curve of the doubled fraction and
            // rests at minValue for the second half; a fraction of 0.25 feeds 0.5 to the curve.
            case PathMotionTypes.Beat:
                fraction = Core.pulse_normal * speed + offset;
                fraction = RXMath.Mod(fraction, 1.0f);
                if (fraction < 0.5f)
                {
                    fraction = NMMath.C_curve(fraction * 2.0f);
                }
                else
                {
                    fraction = 0.0f;
                }
                break;

            case PathMotionTypes.PingPong:
                // PingPong bounces 0 to 1 to 0, so an input of 1.5 gives 0.5; the eased value is
                // capped at 0.999 so the final Mod cannot wrap 1 back to 0 and snap to minValue.
                fraction = Mathf.PingPong(Core.pulse_normal * speed + offset, 1.0f);
                fraction = Mathf.Clamp(NMMath.EaseInOutSine(fraction), 0.0f, 0.999f);
                break;

            case PathMotionTypes.ZigZag:
                fraction = Mathf.PingPong(Core.pulse_normal * speed + offset, 1.0f);
                fraction = Mathf.Clamp(NMMath.EaseInOutQuint(fraction), 0.0f, 0.999f);
                break;

            case PathMotionTypes.Follow:
                fraction = offset;
                break;
        }

        // Wrapping makes Loop and Phased repeat: 1.25 becomes 0.25.
        fraction = RXMath.Mod(fraction, 1.0f);

        return NMMath.Lerp(minValue, maxValue, fraction);
    }

    protected virtual void UpdateRotation()
    {
        switch (_rotationType)
        {
            case GizmoRotationTypes.Fixed:
                rotation = _rotationOffset * 360.0f;
                break;

            case GizmoRotationTypes.Normal:
                // Velocity is in turns per unit of pulse, so velocity 2 gives 720 degrees per
                // unit.
                rotation = Core.pulse_normal * 360.0f * _rotationVelocity + _rotationOffset * 360.0f;
                break;

            case GizmoRotationTypes.Phased:
                rotation = Core.pulse_phased * 360.0f * _rotationVelocity + _rotationOffset * 360.0f + _rotationPhaseOffset * 360.0f;
                break;

            case GizmoRotationTypes.Leveled:
                if (parent == null)
                {
                    rotation = _rotationOffset * 360.0f;
                }
                else
                {
                    // Subtracting the parent's rotation cancels it in CalcRotation, so the total
                    // stays at the offset angle whatever the path does.
                    rotation = -parent.CalcRotation() + _rotationOffset * 360.0f;
                }
                break;

            case GizmoRotationTypes.Path:
                // Without a parent, Path rotation leaves the last rotation unchanged.
                if (parent != null)
                {
                    rotation = parent.CalcAngle(_positionOffset) + _rotationOffset * 360.0f;
                }
                break;

            case GizmoRotationTypes.Wiggle:
                // Here the offset is a phase in pulse units inside the sine, not turns; the result
                // swings between plus and minus the wiggle angle, 10 degrees after Reset.
                rotation = Mathf.Sin((Core.pulse_normal + _rotationOffset) * _rotationVelocity) * rotationWiggleAngle;
                break;
        }
    }

    public virtual bool CollidesWith(Vector2 pos)
    {
        return false;
    }

    public virtual bool IsAboveScreen()
    {
        return false;
    }

    public virtual bool IsBelowScreen()
    {
        return false;
    }

    public virtual void SetObsolete()
    {
        _obsolete = true;
    }

    public virtual void Update()
    {
        // Rotation is computed before the position is taken from the parent.
        UpdateRotation();

        if (parent != null)
        {
            SetPosition(parent.CalcPosition(this));
        }
    }

    /// <summary>
    /// Own rotation plus the parent path's rotation, or only its own without a parent; monsters
    /// negate this to keep parts at a fixed screen angle.
    /// </summary>
    public float CalcRotation()
    {
        if (parent != null)
        {
            return rotation + parent.CalcRotation();
        }

        return rotation;
    }

    public float positionOffset
    {
        get { return _positionOffset; }
        set { _positionOffset = value; }
    }

    public GizmoTypes gizmoType
    {
        get { return _gizmoType; }
    }

    public float rotationPhaseOffset
    {
        get { return _rotationPhaseOffset; }
        set { _rotationPhaseOffset = value; }
    }

    public float rotationWiggleAngle
    {
        get { return _rotationWiggleAngle; }
        set { _rotationWiggleAngle = value; }
    }

    public bool obsolete
    {
        get { return _obsolete; }
    }
}
