/*
 * A sleeping monster that sits on its path showing closed eyes and three drifting Z letters until
 * a touch passes below it, then wakes with a shake and a sound and falls on its own. Update
 * replaces the inherited update: it runs rotation, blink and stage-position updates itself,
 * animates the Zs, and then advances a three-state machine of Idle, Waking and Dropping. Reset
 * returns it to Idle with closed eyes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using JalneRen;

public enum DropStates
{
    Idle,
    Waking,
    Dropping
}

public class Dropper : MonsterGizmo
{
    private FSprite _body;

    private FSprite _eyesClosed;

    private List<FSprite> _zzzs = new List<FSprite>();
    private float _zzzsProgress;

    private DropStates _dropState;
    private float _dropVelocity;
    private float _progress;

    private float _size;

    public Dropper() : base(GizmoTypes.Dropper)
    {
        _body = new FSprite("Monsters/Dropper");
        AddChild(_body);

        _eyes = new Eyes("Monsters/Dropper_Eyes_Fixed", "Monsters/Dropper_Eyes", "Monsters/Dropper_Eyes_Pupils", "Monsters/Dropper_Eyes_Shines", "Monsters/Dropper_Eyes_Lids", 2.3f, 2.1f);
        _eyes.y = 8.0f;
        _eyes.scale = 0.8f;
        _eyes.alpha = 0.0f;
        AddChild(_eyes);

        _eyesClosed = new FSprite("Monsters/Dropper_Eyes_Lids_Closed");
        _eyesClosed.y = _eyes.y;
        _eyesClosed.scale = 0.8f;
        AddChild(_eyesClosed);

        for (int i = 0; i < 3; i++)
        {
            _zzzs.Add(new FSprite("Z"));
            _zzzs[i].color = Defines.textColor;
            AddChild(_zzzs[i]);
        }

        _size = _body.textureRect.width * 0.4f;

        _blinkers.Add(_body);
        _blinkers.Add(_eyesClosed);
    }

    public override void Reset()
    {
        _dropState = DropStates.Idle;
        _eyesClosed.alpha = 1.0f;
        _eyes.alpha = 0.0f;

        base.Reset();
    }

    public override bool CollidesWith(Vector2 pos)
    {
        Vector2 localPos = _body.OtherToLocal(stage, pos);
        if (Mathf.Abs(localPos.x) < _size && Mathf.Abs(localPos.y) < _size)
        {
            Blink();
            return true;
        }

        return false;
    }

    public override void Update()
    {
        UpdateRotation();
        UpdateBlink();
        UpdateStagePos();

        // The Z cycle advances half a unit per second, so each Z takes two seconds to rise; Mod
        // keeps the shared progress in [0,1).
        _zzzsProgress += Core.time * 0.5f;
        _zzzsProgress = RXMath.Mod(_zzzsProgress, 1.0f);

        for (int i = 0; i < _zzzs.Count; i++)
        {
            // The three Zs are spaced a third of a cycle apart: with shared progress 0.8 they sit
            // at 0.8, 0.133 and 0.467.
            float zzzProgress = _zzzsProgress + (1.0f / _zzzs.Count) * i;
            zzzProgress = RXMath.Mod(zzzProgress, 1.0f);
            _zzzs[i].x = _body.width * 0.2f + NMMath.Lerp(0.0f, 35.0f, zzzProgress);
            // Rises 50 units over a cycle, with a 3-unit cosine sway that completes two full
            // swings on the way up.
            _zzzs[i].y = (_body.height * 0.3f) + NMMath.Lerp(0.0f, 50.0f, zzzProgress) + Mathf.Cos(zzzProgress * Mathf.PI * 4.0f) * 3.0f;
            _zzzs[i].scale = NMMath.Lerp(0.3f, 0.7f, zzzProgress);
            if (_dropState == DropStates.Idle)
            {
                // While asleep each Z fades in over the first tenth of its cycle and out over the
                // last; at 0.05 and at 0.95 the alpha is 0.5. In Dropping no branch runs, so the
                // alpha left by Waking stays.
                if (zzzProgress < 0.1f)
                {
                    _zzzs[i].alpha = NMMath.Lerp(0.0f, 1.0f, zzzProgress * 10.0f);
                }
                else if (zzzProgress > 0.9f)
                {
                    _zzzs[i].alpha = NMMath.Lerp(1.0f, 0.0f, (zzzProgress - 0.9f) * 10.0f);
                }
            }
            else if (_dropState == DropStates.Waking)
            {
                _zzzs[i].alpha = NMMath.Merge(_zzzs[i].alpha, 0.0f, 10.0f * Core.time);
            }
        }

        if (parent != null)
        {
            switch (_dropState)
            {
                case DropStates.Idle:
                    SetPosition(parent.CalcPosition(this));
                    if (Core.touched)
                    {
                        // Wakes only when the touch is more than 40 units below the dropper and
                        // the dropper is below the top visible edge.
                        if (Core.touchPos.y < stagePos.y - 40.0f && _stagePos.y < Core.topVisibleY)
                        {
                            // The touch qualifies if it crossed the dropper's x between the
                            // previous and the current frame in either direction, or lies within
                            // half the body width of it.
                            if ((Core.touchPosOld.x < x && Core.touchPos.x >= x) || 
                                (Core.touchPosOld.x > x && Core.touchPos.x <= x) || 
                                Mathf.Abs(Core.touchPos.x - x) < (_body.width * 0.5f))
                            {
                                _eyesClosed.alpha = 0.0f;
                                _eyes.alpha = 1.0f;
                                _dropState = DropStates.Waking;
                                _progress = 0.0f;
                                float dist = NMMath.calcDistance(Core.touchPos.x, Core.touchPos.y, _stagePos.x, _stagePos.y);
                                // Pitch runs from 0.8 down toward 0.5 as the touch gets farther,
                                // reaching 0.5 at 300 units; a touch 150 units away gives 0.65.
                                float pitch = NMMath.Lerp_clamp_ease(0.8f, 0.5f, dist / 300.0f, EaseMethods.easeMethodLinear);
                                SoundPlayer.instance.PlaySound("WakeUp", 1.0f, pitch);
                            }
                        }
                    }
                    break;

                case DropStates.Waking:
                    SetPosition(parent.CalcPosition(this));
                    // Random jitter of up to 3 units on each axis on top of the path position
                    // makes the dropper shake while waking.
                    x += NMRandom.Range(-3.0f, 3.0f);
                    y += NMRandom.Range(-3.0f, 3.0f);
                    _progress += Core.monsterTime;
                    // After 0.15 seconds of monster time it switches to Dropping; MoveToFront
                    // brings it to the front of its container for the fall.
                    if (_progress > 0.15f)
                    {
                        _dropState = DropStates.Dropping;
                        // Starting at -200 with 1000 per second of gravity makes it first rise,
                        // since y grows while the velocity is negative; it stops after 0.2 seconds
                        // and then falls ever faster.
                        _dropVelocity = -200.0f;
                        MoveToFront();
                    }
                    break;

                case DropStates.Dropping:
                    // Dropping no longer calls CalcPosition, so the path stops moving it.
                    _dropVelocity += Core.monsterTime * 1000.0f;
                    y -= _dropVelocity * Core.monsterTime;
                    break;
            }
        }
    }

    public override void LateUpdate()
    {
        base.LateUpdate();

        _eyes.rotation = -CalcRotation();
    }
}
