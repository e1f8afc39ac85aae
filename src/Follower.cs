/*
 * A monster that keeps turning to face along the line between itself and the current touch,
 * otherwise using the inherited update, blink and a square hit test around its body centre.
 */
using UnityEngine;

using JalneRen;

public class Follower : MonsterGizmo
{
    private FSprite _body;
    private FSprite _teeth;

    private float _size;

    public Follower() : base(GizmoTypes.Follower)
    {
        _body = new FSprite("Monsters/Follower");
        AddChild(_body);

        _eyes = new Eyes("Monsters/Follower_Eyes_Fixed", "Monsters/Follower_Eyes", "Monsters/Follower_Eyes_Pupils", "Monsters/Follower_Eyes_Shines", "Monsters/Follower_Eyes_Lids", 5.0f, 3.0f);
        _eyes.y = 9.0f;
        AddChild(_eyes);

        _teeth = new FSprite("Monsters/Follower_Teeth");
        AddChild(_teeth);

        _size = _body.textureRect.width * 0.4f;

        _blinkers.Add(_body);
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

    protected override void UpdateRotation()
    {
        // Takes the gizmo's own stage position and the vector from the touch to it; that vector's
        // angle plus 90 degrees becomes the rotation, ignoring the configured rotation type.
        Vector2 pos = LocalToStage(Vector2.zero);
        Vector2 dir = new Vector2(pos.x - Core.touchPos.x, pos.y - Core.touchPos.y);
        rotation = RXUtils.GetAngle(dir) + 90.0f;
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
    }
}
