/*
 * Draws the drop shadow of a MonsterGizmo using two sprites: a main shadow and a second one used
 * only by blades and blowfish. Reset links the shadow and the monster to each other, parks the
 * shadow far off-screen and picks sprite elements by gizmo type. Update then copies the monster's
 * stage position plus a fixed offset, along with its shadow rotation, with special handling for
 * blades, blowfish and stretch monsters.
 */
using UnityEngine;

public class Shadow : FContainer
{
    private FSprite _shadowMain;
    private FSprite _shadowSecond;

    private MonsterGizmo _parent;

    private bool _updateParentNeeded;

    public Shadow()
    { 
        _shadowMain = new FSprite("Monsters/Block");
        _shadowMain.color = Defines.shadowColor;
        _shadowMain.alpha = Defines.shadowAlpha;
        AddChild(_shadowMain);

        _shadowSecond = new FSprite("Monsters/Block");
        _shadowSecond.color = Defines.shadowColor;
        _shadowSecond.alpha = Defines.shadowAlpha;
        AddChild(_shadowSecond);
    }

    public void Reset(MonsterGizmo parent)
    {
        parent.shadow = this;

        _parent = parent;
        _updateParentNeeded = true;

        // Parks the shadow far away until the first Update places it next to the monster.
        x = -100000;
        y = -100000;
        rotation = 0;
        isVisible = true;
        _shadowMain.scale = 1;
        _shadowMain.anchorY = 0.5f;
        _shadowMain.alpha = Defines.shadowAlpha;
        _shadowMain.isVisible = true;
        _shadowSecond.alpha = Defines.shadowAlpha;
        _shadowSecond.rotation = 0;
        _shadowSecond.anchorX = 0.5f;
        _shadowSecond.isVisible = false;

        switch (parent.gizmoType)
        {
            case GizmoTypes.Block:
                _shadowMain.SetElementByName("Monsters/Block_Shadow");
                break;

            case GizmoTypes.Saw:
                _shadowMain.SetElementByName("Monsters/Saw_Shadow");
                break;

            case GizmoTypes.Follower:
                _shadowMain.SetElementByName("Monsters/Follower_Shadow");
                break;

            case GizmoTypes.Dropper:
                _shadowMain.SetElementByName("Monsters/Dropper_Shadow");
                break;

            // The blade shadow is anchored at its left edge, so it pivots around that edge when
            // Update rotates it.
            case GizmoTypes.Blade:

                _shadowMain.SetElementByName("Monsters/Blade_Base_Shadow");
                _shadowSecond.SetElementByName("Monsters/Blade_Shadow");
                _shadowSecond.isVisible = true;
                _shadowSecond.anchorX = 0f;
                break;

            case GizmoTypes.Grower:
                _shadowMain.SetElementByName("Monsters/Grower_Shadow");
                break;

            case GizmoTypes.Blowfish:
                _shadowMain.SetElementByName("Monsters/Blowfish_Shadow_Big");
                _shadowSecond.SetElementByName("Monsters/Blowfish_Shadow_Small");
                _shadowSecond.isVisible = true;
                break;

            case GizmoTypes.Stretch:
                _shadowMain.SetElementByName("Monsters/Stretch_Shadow_Small");
                break;

            case GizmoTypes.Diamond:
                _shadowMain.SetElementByName("Diamond_Shadow");
                break;

            // Any other gizmo type gets the "Empty" element.
            default:
                _shadowMain.SetElementByName("Empty");
                break;
        }
    }

    public void HidePrimaryShadow()
    {
        _shadowMain.isVisible = false;
    }

    public void Update()
    {
        // Does nothing until Reset has set a parent and the shadow is on a stage.
        if (_parent != null && _stage != null)
        {
            if (_updateParentNeeded) //HACK - updating position before adding to stage causes shadow flicker
            {
                _parent.UpdateStagePos();
                _updateParentNeeded = false;
            }

            // For blades the container stays unrotated and only the second sprite turns.
            if (_parent.gizmoType == GizmoTypes.Blade)
            {
                x = _parent.stagePos.x + Defines.shadowOffsetX;
                y = _parent.stagePos.y + Defines.shadowOffsetY;
                rotation = 0;
                _shadowSecond.rotation = _parent.GetShadowRotation();
            }
            else if (_parent.gizmoType == GizmoTypes.Blowfish)
            {
                // The cast relies on gizmoType matching the actual class.
                Blowfish p = _parent as Blowfish;
                x = _parent.stagePos.x + Defines.shadowOffsetX;
                y = _parent.stagePos.y + Defines.shadowOffsetY;
                // Cross-fades the two sprites: at t = 0 the main shadow has full shadowAlpha and
                // the second none, and at t = 1 the reverse.
                float t = NMMath.EaseInBack(p.openProgress);
                _shadowMain.alpha = Defines.shadowAlpha - t * Defines.shadowAlpha;
                _shadowMain.scale = p.bigBodyScale;
                _shadowSecond.alpha = t * Defines.shadowAlpha;
            }
            else if (_parent.gizmoType == GizmoTypes.Stretch)
            {
                Stretch p = _parent as Stretch;
                _shadowMain.anchorY = p.anchorBodyY;
                // Makes the shadow 40 units taller than the body, anchored at the same point as
                // the body.
                _shadowMain.height = p.bodyHeight + 40;
                x = _parent.stagePos.x + Defines.shadowOffsetX;
                y = _parent.stagePos.y + Defines.shadowOffsetY;
                rotation = _parent.GetShadowRotation();
            }
            else
            {
                x = _parent.stagePos.x + Defines.shadowOffsetX;
                y = _parent.stagePos.y + Defines.shadowOffsetY;
                rotation = _parent.GetShadowRotation();
            }
        }
    }
} 
