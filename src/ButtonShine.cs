using UnityEngine;

/// <summary>
/// A button that can draw attention with a shine pulsing over its sprite.
/// </summary>
public class ButtonShine : FButtonScale
{
	private FSprite _shine;
	private bool _doShine;
	private float _shineProgress;

	public ButtonShine(string upElementName) : base(upElementName)
	{
		_shine = new FSprite("Shine");
		_shine.width = _sprite.width;
		_shine.height = _sprite.height;
		_shine.alpha = 0.0f;
		AddChild(_shine);
	}

	public void SetDoShine(bool doShine)
	{
		_doShine = doShine;
		_shineProgress = 0.0f;
		_shine.alpha = 0.0f;
	}

	protected override void HandleUpdateScale()
	{
		base.HandleUpdateScale();

		if (_doShine)
		{
			// One pulse a second, from clear to 0.4 alpha and back.
			_shineProgress += Core.time;
			_shine.alpha = 0.4f * (0.5f - 0.5f * Mathf.Cos(_shineProgress * Mathf.PI * 2.0f));
		}
		// Follows the sprite while it shrinks on a press.
		_shine.width = _sprite.width;
		_shine.height = _sprite.height;
	}
}
