/*
 * Container that snaps its position to the touch position before each update, registering that
 * listener when added to the stage and removing it when taken off.
 */
using UnityEngine;

public class Player : FContainer
{
    private Trail _trail;
    public Player(float startX, float startY)
    {

    }

    //update stuff
    public override void HandleAddedToStage()
    {
        ListenForPreUpdate(PreUpdate);

        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
        RemoveListenForPreUpdate();

        base.HandleRemovedFromStage();
    }

    public void PreUpdate()
    {
        x = Core.touchPos.x;
        y = Core.touchPos.y;
    }
}
