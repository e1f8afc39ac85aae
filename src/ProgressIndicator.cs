/*
 * Draws a full-screen black button with a spinning sprite on top, both driven by the container's
 * own alpha, which starts at 0. Each frame the children copy that alpha and the sprite's rotation
 * grows by Core.time * 100.
 */
using System;
using UnityEngine;

public class ProgressIndicator : FContainer
{
	private FButton _button;

	private FSprite _progressIndicator;

	private float _progressIndicatorProgress;

	public ProgressIndicator()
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
		alpha = 0f;
	}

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
		// The button is held at 0.75 of the container's alpha, so raising the container's alpha to
		// 1 gives a 0.75 dimming layer.
		_button.alpha = 0.75f * alpha;
		_progressIndicator.alpha = alpha;
		_progressIndicatorProgress += Core.time * 100f;
		_progressIndicator.rotation = _progressIndicatorProgress;
	}
}
