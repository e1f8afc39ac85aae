/*
 * Shows a full-screen darkened backdrop with a spinning progress sprite, both faded together by
 * tweening the container's alpha.
 */
using UnityEngine;

public class SharingProgressIndicator : FContainer
{

    private FButton _button;
    private FSprite _progressIndicator;
    private float _progressIndicatorProgress;

    public SharingProgressIndicator() : base()
    {
        _button = new FButton("Blank");
        _button.sprite.alpha = 0.75f;
        _button.sprite.color = Color.black;
        _button.sprite.width = Futile.screen.width;
        _button.sprite.height = Futile.screen.height;
        _button.expansionAmount = Futile.screen.width;
        AddChild(_button);

        _progressIndicator = new FSprite("Progress");
        AddChild(_progressIndicator);
        
        // Starts invisible; Update copies alpha onto both children and keeps the backdrop at 75%
        // of it.
        alpha = 0;
    }

    /// <summary>
    /// Per-frame updates are registered only while the indicator is on stage.
    /// </summary>
    public override void HandleAddedToStage()
    {
        ListenForUpdate(Update);
        base.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
        RemoveListenForUpdate();
        base.HandleRemovedFromStage();
    }

    public void Update()
    {
        _button.alpha = 0.75f * alpha;
        _progressIndicator.alpha = alpha;

        // Rotation grows by Core.time times 100 on each update; for example, 0.02 adds 2.
        _progressIndicatorProgress += (Core.time * 100);
        _progressIndicator.rotation = _progressIndicatorProgress;
    }

    
}
