/*
 * A square monster whose body sprite turns with the gizmo while a child container holding its
 * horns and eyes is counter-rotated in LateUpdate to keep a fixed screen angle. A hit is any stage
 * point inside a square around the body centre, and it starts a blink.
 */
using UnityEngine;

using JalneRen;

public class Block : MonsterGizmo
{
    private FSprite _block;

    private FContainer _blockContainer;
    private FSprite _horns;

    private float _size;

    public Block() : base(GizmoTypes.Block)
    {
        _block = new FSprite("Monsters/Block");
        AddChild(_block);

        _blockContainer = new FContainer();
        AddChild(_blockContainer);

        _horns = new FSprite("Monsters/Block_Horns");
        _horns.y = 10.0f;
        _blockContainer.AddChild(_horns);

        _eyes = new Eyes("Monsters/Block_Eyes_Fixed", "Monsters/Block_Eyes", "Monsters/Block_Eyes_Pupils", "Monsters/Block_Eyes_Shines", "Monsters/Block_Eyes_Lids", 4.5f, 2.3f);
        _eyes.y = -3.0f;
        _blockContainer.AddChild(_eyes);

        // Half-side of the collision square: a 100-wide texture gives a hit zone of plus or minus
        // 40 on each axis.
        _size = _block.textureRect.width * 0.4f;

        _blinkers.Add(_block);
        _blinkers.Add(_horns);
    }

    public override bool CollidesWith(Vector2 pos)
    {
        Vector2 localPos = _block.OtherToLocal(stage, pos);
        if (Mathf.Abs(localPos.x) < _size && Mathf.Abs(localPos.y) < _size)
        {
            Blink();
            return true;
        }

        return false;
    }

    public override void LateUpdate()
    {
        base.LateUpdate();

        _blockContainer.rotation = -CalcRotation();
    }
}
