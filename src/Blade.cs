/*
 * A monster with a blade sprite reaching out from its origin, a round base and eyes. A hit is any
 * point inside the blade's texture rectangle or inside a circle around the origin, and every hit
 * starts a blink. LateUpdate counter-rotates the base and eyes so they keep a fixed screen angle
 * while the blade turns with the gizmo. HideBase hides the base, eyes and primary shadow and stops
 * that counter-rotation.
 */
using System;
using UnityEngine;

using JalneRen;

public class Blade : MonsterGizmo
{
    private FSprite _blade;
    private FSprite _base;

    private float _radius;

    private bool _baseVisible;

    public Blade() : base(GizmoTypes.Blade)
    {
        _blade = new FSprite("Monsters/Blade");
        // Anchored at its left edge so the blade starts at the gizmo's origin instead of being
        // centred on it.
        _blade.anchorX = 0.0f;
        AddChild(_blade);

        _base = new FSprite("Monsters/Blade_Base");
        AddChild(_base);

        _eyes = new Eyes("Monsters/Blade_Eyes_Fixed", "Monsters/Blade_Eyes", "Monsters/Blade_Eyes_Pupils", "Monsters/Blade_Eyes_Shines", "Monsters/Blade_Eyes_Lids", 4.5f, 2.5f);
        AddChild(_eyes);
        
        // Collision circle radius is a quarter of the base width, so a 64-wide base gives 16.
        _radius = _base.textureRect.width * 0.25f;

        _blinkers.Add(_blade);
        _blinkers.Add(_base);
    }

    public override void Reset()
    {
        base.Reset();
        _baseVisible = true;
        _base.isVisible = true;
        _eyes.alpha = 1.0f;
    }

    public void HideBase()
    {
        _baseVisible = false;
        _base.isVisible = false;
        _eyes.alpha = 0.0f;
        if (shadow != null)
        {
            shadow.HidePrimaryShadow();
        }
    }

    public override bool CollidesWith(Vector2 pos)
    {
        Vector2 bladePos = _blade.OtherToLocal(stage, pos);
        if (_blade.textureRect.Contains(bladePos))
        {
            Blink();
            return true;
        }

        float length = NMMath.calcSquaredDistance(0.0f, 0.0f, bladePos.x, bladePos.y);
        if (length < _radius * _radius)
        {
            Blink();
            return true;
        }

        return false;
    }

    public override void LateUpdate()
    {
        base.LateUpdate();

        // Once the base is hidden the eyes and base are left at their last angle.
        if (_baseVisible)
        {
            _eyes.rotation = -CalcRotation();
            _base.rotation = _eyes.rotation;
        }
    }
}
