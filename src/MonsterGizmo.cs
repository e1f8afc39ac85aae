/*
 * A base for the monster gizmos that adds eyes following the touch, a flashing blink started by
 * hits, a shadow link and a cached stage position. Update runs the blink, then the base rotation
 * and path position, then refreshes the stage position; LateUpdate is registered only while the
 * gizmo is on stage and aims the eyes at the touch. Reset moves the monster far to the left so
 * neither its position nor its cached stage position is on screen until the next update.
 */
using System.Collections.Generic;
using UnityEngine;

using JalneRen;

public class MonsterGizmo : Gizmo
{
    protected Eyes _eyes;

    protected bool _blinking;
    protected float _blinkTime;

    public Shadow shadow;

    /// <summary>
    /// Sprites switched to the solid colour shader while a blink flash is on.
    /// </summary>
    protected List<FSprite> _blinkers = new List<FSprite>();

    protected Vector2 _stagePos;

    public MonsterGizmo(GizmoTypes gizmoType) : base(gizmoType)
    {
    }

    public override void Reset()
    {
        _blinking = false;
        BlinkOff();

        // A hundred screen widths to the left, for example -48000 on a 480-wide screen.
        x = -(Futile.screen.width * 100.0f);
        _stagePos.x = -(Futile.screen.width * 100.0f);

        base.Reset();
    }

    public virtual void BlinkOn()
    {
        foreach (FSprite blinker in _blinkers)
        {
            blinker.shader = FShader.SolidColored;
        }
        if (_eyes != null)
        {
            _eyes.BlinkOn();
        }
    }

    public virtual void BlinkOff()
    {
        foreach (FSprite blinker in _blinkers)
        {
            blinker.shader = FShader.Basic;
        }
        if (_eyes != null)
        {
            _eyes.BlinkOff();
        }
    }

    /// <summary>
    /// Starts a 0.75-second blink; calls during a running blink do not restart it.
    /// </summary>
    public virtual void Blink()
    {
        if (!_blinking)
        {
            _blinking = true;
            _blinkTime = 0.75f;
        }
    }

    public virtual void UpdateBlink()
    {
        // The blink only runs for monsters with eyes.
        if (_eyes != null)
        {
            if (_blinking)
            {
                _blinkTime -= Core.time;
                if (_blinkTime > 0.0f)
                {
                    // sin(70t) repeats about every 0.09 seconds, so a blink shows about eight
                    // flashes, each on while the sine is above 0.25.
                    if (Mathf.Sin(_blinkTime * 70.0f) > 0.25f)
                    {
                        BlinkOn();
                    }
                    else
                    {
                        BlinkOff();
                    }
                }
                else
                {
                    _blinking = false;
                    BlinkOff();
                }
            }
        }
    }

    public override void HandleAddedToStage()
    {
        ListenForLateUpdate(LateUpdate);
        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
        RemoveListenForLateUpdate();
        base.HandleRemovedFromStage();
    }

    public void UpdateStagePos()
    {
        if (stage != null)
        {
            _stagePos = container.LocalToOther(GetPosition(), stage);
        }
    }

    public override void Update()
    {
        UpdateBlink();
        base.Update();
        UpdateStagePos();
    }

    public virtual void LateUpdate()
    {
        if (_eyes != null)
        {
            _eyes.LookAt(Core.touchPos.x, Core.touchPos.y);
        }
    }

    public virtual float GetShadowRotation()
    {
        if (!_needsSpecialMatrices)
        {
            CreateSpecialMatrices();
        }
        // Screen rotation of the concatenated matrix, converted to degrees and negated.
        return -NMMath.RadiansToDegrees(screenConcatenatedMatrix.GetRotation());
    }

    public Vector2 stagePos
    {
        get { return _stagePos; }
    }
}
