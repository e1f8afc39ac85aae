/*
 * A tooth sprite carrying an offset and a side flag per instance.
 */
using UnityEngine;

using JalneRen;

public class Tooth : FSprite
{
    public float offset;
    public bool left;

    public Tooth() : base("Monsters/Tooth")
    {
    }
}
