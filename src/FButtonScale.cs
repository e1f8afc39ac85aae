/*
 * A push button whose background and label shrink toward 0.9 scale while held and ease back to 1
 * when released, playing the "Button" sound once per press. When a label (plus an optional badge)
 * is wider than the background minus padding on both sides, a stretched slice sprite built from
 * the same element is drawn instead: the original sprite stays as a hidden child, is widened to
 * match, and the hit area moves to the slice. HandleUpdateScale runs every frame from the
 * constructor's update listener. It eases whichever background is in use, the slice if it exists
 * and the sprite otherwise, and copies that scale to the label and content so they move together.
 */
using UnityEngine;

public class FButtonScale : FButton
{
	private bool _soundPlayed;
	private FSliceSprite _sliceSprite;
	/// <summary>
	/// Padding applied on each side of the text, both when testing for overflow and when sizing the
	/// slice.
	/// </summary>
	private float _innerPaddingWhenScaled;
	
	/// <summary>
	/// Optional node that is scaled along with the background while pressed.
	/// </summary>
	public FSpacer content;
	
	/// <summary>
	/// Sums Core.time for as long as the button is held, and is reset to zero whenever it is not
	/// held.
	/// </summary>
	public float downTime = 0.0f;
	public bool scaleOnPress = true;
	
	public FButtonScale (string upElementName, float innerPaddingWhenScaled = 10.0f) : base(upElementName)
	{
		_innerPaddingWhenScaled = innerPaddingWhenScaled;
		
		ListenForUpdate(HandleUpdateScale);
	}
		

	public override FLabel AddLabel (string fontName, string text, Color color)
	{	
		base.AddLabel (fontName, text, color);
		
		// Example: sprite width 100 and padding 10 give 80 usable; a label 85 wide exceeds it, so
		// the slice is built 85 + 20 = 105 wide.
		if(_label.textRect.width > _sprite.width - (_innerPaddingWhenScaled * 2.0f))
		{
			_sliceSprite = new FSliceSprite(_sprite.element, _label.textRect.width + (_innerPaddingWhenScaled * 2.0f), _sprite.height, 0, 20, 20, 20);
			AddChild(_sliceSprite);
			_sliceSprite.MoveToBack(); //newly added pieces will be at the top
			
			// The original sprite is kept as a child but made invisible, so only the slice is
			// drawn.
			_sprite.MoveToBack();
			_sprite.alpha = 0;
			_sprite.width = _sliceSprite.width;
			_sprite.height = 0.9f; //to fix level cell buttons issue
			
			// Touches are tested against the slice's rect, so the whole widened background
			// responds.
			hitRect = _sliceSprite.textureRect;
		}
		return _label;
	}
	
	/// <summary>
	/// Same as AddLabel, but puts a badge sprite to the left of the text. Example: label 60 wide at
	/// x 0 with a 20-wide badge moves the label to x 10, and the badge goes to 10 - 30 - 10 = -30,
	/// just touching the text's left edge.
	/// </summary>
	public FLabel AddLabelAndBadge (string fontName, string text, string badgeElement, Color color)
	{
		base.AddLabel (fontName, text, color);
		
		FSprite badgeSprite = new FSprite(badgeElement);
		AddChild(badgeSprite);
		
		_label.x += badgeSprite.width * 0.5f;
		badgeSprite.x = _label.x - (_label.textRect.width*0.5f) - (badgeSprite.width*0.5f);
		
		// The badge width counts both in the overflow test and in the slice width.
		if(_label.textRect.width + badgeSprite.width > _sprite.width - (_innerPaddingWhenScaled * 2.0f))
		{
			_sliceSprite = new FSliceSprite(_sprite.element, _label.textRect.width + badgeSprite.width + (_innerPaddingWhenScaled * 2.0f), _sprite.height, 0, 0, 20, 0);
			AddChild(_sliceSprite);
			_sliceSprite.MoveToBack(); //newly added pieces will be at the top
			
			_sprite.MoveToBack();
			_sprite.alpha = 0;
			_sprite.width = _sliceSprite.width;
			
			hitRect = _sliceSprite.textureRect;
		}
		
		return _label;
	}
	
	/// <summary>
	/// Only grows the background: if newWidth plus padding on both sides does not exceed the
	/// current sprite width, nothing changes. After an earlier widening, the sprite width equals
	/// the old slice width, so the comparison is against that.
	/// </summary>
	public void UpdateWidth(float newWidth)
	{
		if(newWidth + (_innerPaddingWhenScaled * 2.0f) > _sprite.width)
		{
			// The old slice is removed first so at most one slice is ever a child.
			if(_sliceSprite != null)
			{
				_sliceSprite.RemoveFromContainer();
				_sliceSprite = null;
			}
			
			// The height comes from the element, since the hidden sprite's height is shrunk below.
			_sliceSprite = new FSliceSprite(_sprite.element, newWidth + (_innerPaddingWhenScaled * 2.0f), _sprite.element.sourceSize.y, 0, 20, 20, 20);
			AddChild(_sliceSprite);
			_sliceSprite.MoveToBack(); //newly added pieces will be at the top
			
			_sprite.MoveToBack();
			_sprite.alpha = 0;
			_sprite.width = _sliceSprite.width;
			_sprite.height *= 0.9f; //to fix level cell buttons issue
			
			hitRect = _sliceSprite.textureRect;
		}
	}
	
	protected virtual void HandleUpdateScale()
	{
		// With scaling off, every scale stays where it was at that moment, and neither downTime
		// nor the sound flag is touched.
		if (scaleOnPress == false) {
			return; 
		}
		
		if (_isTouchDown) {
			
			downTime += Core.time;
			
			if(_sliceSprite != null)
			{
				_sliceSprite.scale = NMMath.Merge(_sliceSprite.scale, 0.9f, 5.0f*Time.fixedDeltaTime);
			}
			else
			{
				sprite.scale = NMMath.Merge(sprite.scale, 0.9f, 5.0f*Time.fixedDeltaTime);
			}
			if(label != null)
			{
				// The label takes the background's scale rather than easing on its own, so the two
				// never drift apart.
				label.scale = (_sliceSprite != null) ? _sliceSprite.scale : _sprite.scale;
			}
			
			if(content != null)
			{
				content.scale = (_sliceSprite != null) ? _sliceSprite.scale : _sprite.scale;
			}
			
			// The sound plays once per press; the flag is cleared on release.
			if (!_soundPlayed) {
				SoundPlayer.instance.PlaySound("Button");
				_soundPlayed = true;
			}
		}
		else {

			downTime = 0.0f;
			
			if(_sliceSprite != null)
			{
				_sliceSprite.scale = NMMath.Merge(_sliceSprite.scale, 1.0f, 5.0f*Time.fixedDeltaTime);
			}
			else
			{
				sprite.scale = NMMath.Merge(sprite.scale, 1.0f, 5.0f*Time.fixedDeltaTime);
			}
			if(label != null)
			{
				label.scale = (_sliceSprite != null) ? _sliceSprite.scale : _sprite.scale;
			}
			
			if(content != null)
			{
				content.scale = (_sliceSprite != null) ? _sliceSprite.scale : _sprite.scale;
			}
						
			_soundPlayed = false;
		}
	}
}
