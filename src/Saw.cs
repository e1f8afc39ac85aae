/*
 * A round monster whose teeth spin at 250 degrees per second while the body and eyes are
 * counter-rotated to a fixed screen angle. A hit is any point within a circle around the body
 * centre, and the shadow rotation adds the teeth spin.
 */
using UnityEngine;

using JalneRen;

public class Saw : MonsterGizmo
{
    private FSprite _teeth;
    private FSprite _saw;

    private float _radius;

    public Saw() : base(GizmoTypes.Saw)
    {
        _teeth = new FSprite("Monsters/Saw_Teeth");
        AddChild(_teeth);

        _saw = new FSprite("Monsters/Saw_Body");
        AddChild(_saw);
        
        _eyes = new Eyes("Monsters/Saw_Eyes_Fixed", "Monsters/Saw_Eyes", "Monsters/Saw_Eyes_Pupils", "Monsters/Saw_Eyes_Shines", "Monsters/Saw_Eyes_Lids", 4.0f, 2.7f);
        AddChild(_eyes);

        // Collision radius is 0.45 of the teeth width, so 100-wide teeth give 45.
        _radius = (_teeth.textureRect.width) * 0.45f;

        _blinkers.Add(_teeth);
        _blinkers.Add(_saw);
    }

    public override bool CollidesWith(Vector2 pos)
    {
        Vector2 sawPos = _saw.OtherToLocal(stage, pos);
        float length = NMMath.calcSquaredDistance(0.0f, 0.0f, sawPos.x, sawPos.y);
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

        _eyes.rotation = -CalcRotation();
        _saw.rotation = _eyes.rotation;
        _teeth.rotation += Core.monsterTime * 250.0f;
    }

    public override float GetShadowRotation()
    {
        return base.GetShadowRotation() + _teeth.rotation;
    }
}
