/*
 * Provides the base container for modal dialogs. Subclasses build a vertical content column and a
 * background through the protected helpers, and callers open and close the dialog with Show and
 * Hide. Show registers a back action, can add a darkening layer behind the dialog, and records the
 * current position, scale and alpha as base values; Hide records them again and starts closing.
 * HandleUpdate runs the animation and is subscribed to the engine update only while the dialog is
 * on stage. When progress reaches 1 it raises DialogOpened or DialogClosed and returns to Idle.
 */
using UnityEngine;

public enum DialogStates
{
	Idle,
	Opening,
	Closing
}

/// <summary>
/// None means no animation is running, and HandleUpdate leaves progress unchanged.
/// </summary>
public enum DialogAnimations
{
	None,
	Instant,
	SlideDown,
	SlideUp,
	SlideLeft,
	SlideRight,
	GrowShrink,
	GrowShrinkAlpha
}

public class Dialog : FContainer
{
	public delegate void DialogEventHandler(Dialog dialog);

	public enum DialogModes { FixedSize, Scrolling }

    public event DialogEventHandler DialogOpened;
    public event DialogEventHandler DialogClosed;

    public string dialogId;

    protected float _baseX;
    protected float _baseY;
    protected float _baseScale;
    protected float _baseAlpha;

    protected float _width;
    protected float _height;

	/// <summary>
	/// Progress gained per second; at 2.5 an animation takes 0.4 seconds.
	/// </summary>
	public float animationSpeed = 2.5f;
	
	protected DialogStates _state = DialogStates.Idle;
	protected DialogAnimations _animation;
	protected float _progress;

    /// <summary>
    /// Subclasses fill this when a button closes the dialog; outside code reads it through
    /// lastPressedButtonData.
    /// </summary>
    protected object _lastPressedButtonData;

    protected bool _darkenBackground = true;
	protected Color _darkenColor = Color.black;
	/// <summary>
	/// The alpha the darkener reaches when the dialog is fully open.
	/// </summary>
	protected float _darkenAlpha = 0.8f;
    protected bool _darkenConsumesClicks = true;

    protected FNode _darkener;

    protected FSliceSprite _dialogBackground;
    protected FSliceSprite _headerBackground;

    protected FSpacer _headerSpacer;
    protected NMLabel _header;

	protected FSpacer _content;

	public Dialog(string dialogId)
	{
        this.dialogId = dialogId;
	}

    public virtual void Close()
    {

    }

    /// <summary>
    /// HandleUpdate is attached only while the dialog is on stage. A dialog shown before it is
    /// added therefore stays at the parked off-screen position until it is added.
    /// </summary>
    override public void HandleAddedToStage()
    {
        Futile.instance.SignalUpdate += HandleUpdate;
        
        base.HandleAddedToStage();
    }

    override public void HandleRemovedFromStage()
    {
        Futile.instance.SignalUpdate -= HandleUpdate;
 		
        base.HandleRemovedFromStage();
    }

    /// <summary>
    /// Must run before AddHeader, AddDummy and EndContent, which all use _content.
    /// </summary>
    protected void StartContent(float spacing, float marginTop, float marginBottom, float marginLeft, float marginRight)
    {
        _content = new FSpacer(FSpacerType.Vertical, false);
        _content.spacing = spacing;
        _content.marginTop = marginTop;
        _content.marginBottom = marginBottom;
        _content.marginLeft = marginLeft;
        _content.marginRight = marginRight;

        this.AddChild(_content);
    }

    /// <summary>
    /// The header sits in its own spacer so it can be scaled down to maxWidth without scaling the
    /// rest of the content. Example: a 500-wide header with maxWidth 400 gets scale 0.8. The
    /// default maxWidth never scales.
    /// </summary>
    protected NMLabel AddHeader(Font font, int fontSize, string text, Color color, float maxWidth = float.MaxValue)
    {
        _headerSpacer = new FSpacer(FSpacerType.Horizontal, false);        

        _header = new NMLabel(font, text, fontSize);
        _header.color = color;
        _headerSpacer.AddChild(_header);
        _headerSpacer.UpdatePositions();

        if (_headerSpacer.width > maxWidth)
        {
            _headerSpacer.scale = maxWidth / _headerSpacer.width;
        }        

        _content.AddChild(_headerSpacer);

        return (_header);
    }

    protected FSprite AddDummy(float height)
    {
        return (AddDummy(height, _content));
    }

    /// <summary>
    /// Adds an invisible sprite of the given height as a fixed gap in a spacer.
    /// </summary>
    protected FSprite AddDummy(float height, FSpacer spacer)
    {
        FSprite dummy = new FSprite("Empty");
        dummy.height = height;
        spacer.AddChild(dummy);

        return dummy;
    }

	/// <summary>
	/// Lays out the content. AddDialogBackground reads the content's size, so this must come first.
	/// </summary>
	protected virtual void EndContent()
	{		
        _content.UpdatePositions();
	}

    /// <summary>
    /// Sizes a sliced sprite to the laid-out content, sends it behind everything else and records
    /// that size as _width and _height.
    /// </summary>
    protected void AddDialogBackground(string elementName)
    {
        _dialogBackground = new FSliceSprite(elementName, _content.width, _content.height, 40f, 40f, 40f, 40f);
        this.AddChild(_dialogBackground);
        _dialogBackground.MoveToBack();
        _width = _content.width;
        _height = _content.height;
    }

    /// <summary>
    /// Only ever shrinks. Each axis gets a factor below 1 when it overflows the screen, and the
    /// smaller factor is applied to both. Example: 800×500 on a 640×960 screen gives 0.8 and 1, so
    /// the scale is 0.8.
    /// </summary>
    protected void FitToScreen(float width, float height)
    {        
        float scaleX = 1f;
        float scaleY = 1f;        

        if (width > Futile.screen.width)
        {
            scaleX = Futile.screen.width / width;
        }

        if (height > Futile.screen.height)
        {
            scaleY = Futile.screen.height / height;
        }

        this.scale = Mathf.Min(scaleX, scaleY);
    }
	
	public virtual void Show(DialogAnimations animation)
	{
        // The back action hides the dialog with SlideUp, except that a dialog shown with SlideLeft
        // leaves with SlideRight, continuing in the direction it entered.
        NoodleBackHandler.SetStateWithDelegate(NoodleBackHandler.State.GAME_SCREEN, () =>
        {
            var localAnimation = DialogAnimations.SlideUp;
            if (animation == DialogAnimations.SlideLeft)
            {
                localAnimation = DialogAnimations.SlideRight;
            }
            this.Hide(localAnimation);
        });

        if (_darkenBackground)
		{
            if (_darkenConsumesClicks)
            {
                // The darkener is a child of the dialog and moves and scales with it, so it is
                // made 3 screens wide and 6 tall; even at the 0.6 scale GrowShrinkAlpha starts
                // from, it spans 1.8 screen widths.
                FButton darkener = new FButton("Blank");
                darkener.sprite.width = Futile.screen.width * 3f;
                darkener.sprite.height = Futile.screen.height * 6f;
                darkener.sprite.color = _darkenColor;

                _darkener = darkener;
            }
            else
            {
                FSprite darkener = new FSprite("Blank");
                darkener.width = Futile.screen.width * 3f;
                darkener.height = Futile.screen.height * 6f;
                darkener.color = _darkenColor;

                _darkener = darkener;
            }
            _darkener.alpha = 0f;            
			
			AddChild(_darkener);
			// MoveToBack places it behind the dialog background and content.
			_darkener.MoveToBack();
		}
		
		// Instant shows the dialog where it stands and darkened at once, with no Opened event and
		// no sound.
		if (animation == DialogAnimations.Instant)
		{
            _state = DialogStates.Idle;

            if (_darkener != null)
            {
                _darkener.alpha = _darkenAlpha;
            }
            return;
		}
		
		_animation = animation;
		_progress = 0;

		// The current transform becomes the target that the opening animation ends at.
		_baseX = this.x;
		_baseY = this.y;
        _baseScale = this.scale;
        _baseAlpha = this.alpha;

        _state = DialogStates.Opening;

        // get the dialog outside the stage (temporarily)
        this.x = -Futile.screen.width * 10f;

        SoundPlayer.instance.PlaySoundDelayed("Dialog_Open", 0.1f);
	}
	
	public virtual void Hide(DialogAnimations animation)
	{
        // A dialog that is already closing ignores a second Hide, such as a tap on its close
        // button after the back action closed it.
        if (_state == DialogStates.Closing)
        {
            return;
        }

        // Every other Hide pops the back stack, including a Hide called by the back handler itself.
        NoodleBackHandler.PopStack();

		// The base values come from the dialog's current transform, which the closing animation
		// starts from.
		_animation = animation;
		_progress = 0;

		_baseX = this.x;
		_baseY = this.y;
        _baseScale = this.scale;
        _baseAlpha = this.alpha;

		_state = DialogStates.Closing;

        // An instant hide is silent. HandleUpdate sets its progress to 1 on the next update, so it
        // finishes and raises DialogClosed within one frame without moving the dialog.
        if (animation != DialogAnimations.Instant)
        {
            SoundPlayer.instance.PlaySoundDelayed("Dialog_Close", 0.1f);
        }
	}
	
	/// <summary>
	/// Progress is clamped at 1. Each animation case maps it through an easing onto the base
	/// values, and the state (Opening or Closing) decides the direction.
	/// </summary>
	public virtual void HandleUpdate()
	{
        if (_animation != DialogAnimations.None)
        {
            _progress += (Core.time * animationSpeed);
            if (_progress >= 1f)
            {
                _progress = 1f;
            }
        }

        switch (_animation)
        {
            case DialogAnimations.Instant:
                _progress = 1;
                break;            
            // SlideLeft enters from 1.25 screen widths to the left and leaves toward the left;
            // SlideRight mirrors it.
            case DialogAnimations.SlideLeft: {
                float easing = NMMath.EaseInOutSine(_progress);
                if (_state == DialogStates.Opening) {
                    this.x = NMMath.Lerp(_baseX - (Futile.screen.width * 1.25f), _baseX, easing);
                }
                else {  // Closed
                    this.x = NMMath.Lerp(_baseX, _baseX - (Futile.screen.width * 1.25f), easing);
                }
                this.y = _baseY;
                break;
            }
            case DialogAnimations.SlideRight: {
                float easing = NMMath.EaseInOutSine(_progress);
                if (_state == DialogStates.Opening) {
                    this.x = NMMath.Lerp(_baseX + (Futile.screen.width * 1.25f), _baseX, easing);
                }
                else {  // Closed
                    this.x = NMMath.Lerp(_baseX, _baseX + (Futile.screen.width * 1.25f), easing);
                }
                this.y = _baseY;
                break;
            }
            // SlideUp enters from one screen height lower in y and leaves the same way; SlideDown
            // mirrors it from above.
            case DialogAnimations.SlideUp: {
                float easing = NMMath.EaseInOutSine(_progress);
                this.x = _baseX;
                if (_state == DialogStates.Opening) {
                    this.y = NMMath.Lerp(_baseY - Futile.screen.height, _baseY, easing);
                }
                else {  // Closed
                    this.y = NMMath.Lerp(_baseY, _baseY - Futile.screen.height, easing);
                }
                break;
            }
            case DialogAnimations.SlideDown: {
                float easing = NMMath.EaseInOutSine(_progress);
                this.x = _baseX;
                if (_state == DialogStates.Opening) {
                    this.y = NMMath.Lerp(_baseY + Futile.screen.height, _baseY, easing);
                }
                else {  // Closed
                    this.y = NMMath.Lerp(_baseY, _baseY + Futile.screen.height, easing);
                }
                break;
            }
            // GrowShrink scales from 0 up to the base scale on open and back to 0 on close, with a
            // different easing for each direction.
            case DialogAnimations.GrowShrink: {
                this.x = _baseX;
                this.y = _baseY;
                if (_state == DialogStates.Opening) {
                    float easing = NMMath.EaseOutBack(_progress);
                    this.scale = NMMath.Lerp(0f, _baseScale, easing);
                }
                else {  // Closed
                    float easing = NMMath.EaseInBack(_progress);
                    this.scale = NMMath.Lerp(_baseScale, 0f, easing);
                }
                break;
            }
            // GrowShrinkAlpha starts and ends at 0.6 of the base scale and fades alpha along with
            // it.
            case DialogAnimations.GrowShrinkAlpha: {
                float easing = NMMath.EaseInOutBack(_progress);

                this.x = _baseX;
                this.y = _baseY;
                if (_state == DialogStates.Opening)
                {
                    this.scale = NMMath.Lerp(0.6f, _baseScale, easing);
                    this.alpha = NMMath.Lerp(0f, _baseAlpha, easing);
                }
                else {  // Closed
                    this.scale = NMMath.Lerp(_baseScale, 0.6f, easing);
                    this.alpha = NMMath.Lerp(_baseAlpha, 0f, easing);
                }
                break;
            }
        }

        // The darkener fades with the same progress whatever the animation; in Idle its alpha is
        // left as it is.
        if (_darkenBackground)
        {
            float easing = NMMath.EaseInOutBack(_progress);
            switch (_state)
            {
                case DialogStates.Opening:
                    _darkener.alpha = NMMath.Lerp(0f, _darkenAlpha, easing);
                    break;
                case DialogStates.Closing:
                    _darkener.alpha = NMMath.Lerp(_darkenAlpha, 0f, easing);
                    break;
            }
        }
	
		// On completion the darkener is removed before DialogClosed is raised. The dialog returns
		// to Idle with animation None, so later updates change nothing.
		if (_animation != DialogAnimations.None && _progress >= 1f)
		{
			switch (_state)
			{
			case DialogStates.Opening:
					Opened();
				break;
			case DialogStates.Closing:
                    if (_darkener != null)
                    {
                        _darkener.RemoveFromContainer();
                        _darkener = null;
                    }
                    Closed();
				break;
			}
			
			_animation = DialogAnimations.None;
			_state = DialogStates.Idle;
		}
	}

    public virtual void StartShow()
    {
        
    }

    public virtual void StartRemove()
    {
        
    }

    public virtual void Opened()
    {
        if (DialogOpened != null)
        {
            DialogOpened(this);
        }
    }

    public virtual void Closed()
    {
        if (DialogClosed != null)
        {
            DialogClosed(this);
        }
    }

    public object lastPressedButtonData { get { return _lastPressedButtonData; } }

    public float height { get { return _height; } }

    public bool darkenBackground { get { return _darkenBackground; } set { this._darkenBackground = value; } }
}
