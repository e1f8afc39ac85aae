/*
 * Shows a dialog for browsing trails in a scrolling selector, with previous and next arrows, an
 * unlocked-count row and a share button. The constructor lays out the flowing content first. After
 * EndContent it places the clip covers and arrows as static children, using the final background
 * width. Every button release goes through one handler, wired when the dialog is added to the
 * stage and unwired when it is removed. Closing writes the selector's choice to Settings before
 * hiding, and Update animates the share button and polls an active share each frame.
 */
using System;
using UnityEngine;

public class DialogTrails : DialogMmmFingers2 
{
	private TrailSelector _trailSelector;
	
	private NMButton _buttonShare;
	private FButtonScale _buttonPrev;
	private FButtonScale _buttonNext;
	
	private FSpacer _unlockedSpacer;
	private NMLabel _labelUnlocked;
	
	private float _buttonShareProgress;
	private bool _sharing;
	
	public DialogTrails() : base("DialogTrails")
	{
		StartContent();
		
		AddHeader(TextManager.GetInstance().GetText("TRAILS"),200);
		
		AddDummy(10);
		
		_unlockedSpacer = new FSpacer(FSpacerType.Horizontal,false);
		_unlockedSpacer.spacing = Defines.GUI_SPACING;
		
		FSprite icon = new FSprite("Lock_Open");
		icon.color = Defines.textColor;
		_unlockedSpacer.AddChild(icon);
		
		_labelUnlocked = new NMLabel(Defines.font," ",Defines.textFontSize,-1,-1);
		_labelUnlocked.color = Defines.textColor;
		_unlockedSpacer.AddChild(_labelUnlocked);
		_content.AddChild(_unlockedSpacer);
		
		// Sets the real count now; the TrailUnlocked handler below refreshes it whenever the
		// selector unlocks a trail.
		UpdateUnlockedText();
		
		AddDummy(3);
		FSprite topLine = AddLine(Futile.screen.width * 0.5f);
		AddDummy(5);
		
		_trailSelector = new TrailSelector();
		_content.AddChild(_trailSelector);
		
		AddDummy(3);
		
		_buttonShare = NMButton.CreateWithLabel("Button",Defines.font,Defines.buttonFontSize,Defines.buttonTextColor,TextManager.GetInstance().GetText("SHARE"),Defines.buttonTextOffset,true,10.0f);
		_content.AddChild(_buttonShare);
		
		EndContent(DialogModes.FixedSize);
		
		scale = 1.0f;
		
		// The width is forced after EndContent, and the clip covers and arrows below are
		// positioned from it, so they must come after this line.
		_dialogBackground.width = Defines.CLIPPED_GUI_WIDTH;
		
		FSprite clipLeft = new FSprite("Clip_Cover_Left");
		// Each cover sits flush with one edge of the background and spans the selector's height
		// plus 10, covering the selector's two ends.
		clipLeft.x = -_dialogBackground.width * 0.5f + clipLeft.width * 0.5f;
		clipLeft.y = _trailSelector.y;
		clipLeft.height = _trailSelector.height + 10.0f;
		_content.AddStaticChild(clipLeft);
		
		FSprite clipRight = new FSprite("Clip_Cover_Right");
		clipRight.x = _dialogBackground.width * 0.5f - clipRight.width * 0.5f;
		clipRight.y = _trailSelector.y;
		clipRight.height = _trailSelector.height + 10.0f;
		_content.AddStaticChild(clipRight);
		
		AddHeaderbackground();
		AddCornerCloseButton(true);
		
		// The line was created at half screen width and is resized here to the background width
		// minus eight spacings; the arrows below align to its ends.
		topLine.width = _dialogBackground.width - Defines.GUI_SPACING * 8.0f;
		
		_buttonPrev = new FButtonScale("Button_Prev_Small",10.0f);
		_buttonPrev.x = -topLine.width * 0.5f + _buttonPrev.sprite.width * 0.5f;
		_buttonPrev.y = _unlockedSpacer.y;
		_content.AddStaticChild(_buttonPrev);
		
		_buttonNext = new FButtonScale("Button_Next_Small",10.0f);
		_buttonNext.x = topLine.width * 0.5f - _buttonPrev.sprite.width * 0.5f;
		_buttonNext.y = _unlockedSpacer.y;
		_content.AddStaticChild(_buttonNext);
		
		ListenForUpdate(Update);
		
		_trailSelector.TrailUnlocked += delegate() 
		{
			UpdateUnlockedText();
		};
	}
	
	public void UpdateUnlockedText()
	{
		// Gives text such as "3/12" for 3 unlocked of 12 trails; UpdatePositions re-lays the icon
		// and label because the text width changed.
		_labelUnlocked.text = string.Format("{0}/{1}",TrailData.instance.CountUnlockedTrails(),TrailData.instance.GetTrailCount());
		_unlockedSpacer.UpdatePositions();
	}
	
	public override void HandleAddedToStage ()
	{
		// Close and share are null-checked, while both arrows are always created in the
		// constructor.
		if(_buttonClose != null)
		{
			_buttonClose.SignalRelease += HandleButtonRelease;
		}
		if(_buttonShare != null)
		{
			_buttonShare.SignalRelease += HandleButtonRelease;
		}
		_buttonPrev.SignalRelease += HandleButtonRelease;
		_buttonNext.SignalRelease += HandleButtonRelease;

		base.HandleAddedToStage ();
	}
	
	public override void HandleRemovedFromStage ()
	{
		if(_buttonClose != null)
		{
			_buttonClose.SignalRelease -= HandleButtonRelease;
		}
		if(_buttonShare != null)
		{
			_buttonShare.SignalRelease -= HandleButtonRelease;
		}
		_buttonPrev.SignalRelease -= HandleButtonRelease;
		_buttonNext.SignalRelease -= HandleButtonRelease;
		
		base.HandleRemovedFromStage ();
	}
	
	public override void Show (DialogAnimations animation)
	{
		base.Show(animation);
		// The darkener is detached from wherever base.Show put it and re-added to the main GUI
		// stage, so it is drawn there instead.
		_darkener.RemoveFromContainer();
		MmmFingers2Main.stageGui.AddChild(_darkener);
	}
	
	private void StartSharing()
	{
		string text = TextManager.GetInstance().GetText("SHARE_TEXT_TRAIL");
		
		_sharing = true;
		// The share button and both arrows shrink to zero while sharing; Update scales them back
		// once SocialManager reports Idle.
		Go.to(_buttonShare,0.2f,new TweenConfig().floatProp("scale",0));
		Go.to(_buttonPrev,0.2f,new TweenConfig().floatProp("scale",0));
		Go.to(_buttonNext,0.2f,new TweenConfig().floatProp("scale",0));
		
		Stats.instance.skipNextSessionReset = true;

		SocialManager.instance.Share(text,ShareTypes.Normal);
	}

	private void SwitchToSelectedTrail()
	{
		TrailInfo selectedTrail = _trailSelector.selectedTrail;
		
		// "Random" turns on randomizing and leaves activeTrail unchanged. A null or locked
		// selection changes nothing, so the previously saved trail stays active.
		if(selectedTrail != null && selectedTrail.trailId.Equals("Random"))
		{
			Settings.instance.randomizeTrail = true; 
			Settings.instance.Save();
		}
		else
		{
			if(selectedTrail != null && selectedTrail.unlocked)
			{
				Settings.instance.randomizeTrail = false;
				Settings.instance.activeTrail = selectedTrail.trailId;
				Settings.instance.Save();
			}
		}
	}
	
	private void HandleButtonRelease(FButton button)
	{
		if(button == _buttonClose)
		{
			// The selection is committed only on close; arrow presses just move the selector.
			SwitchToSelectedTrail();
			
			Hide(DialogAnimations.SlideUp);
			_lastPressedButtonData = button.data;
			
			if(_buttonClose != null)
			{
				// Unsubscribing stops further close taps from repeating the save and hide while
				// the dialog slides out.
				_buttonClose.SignalRelease -= HandleButtonRelease;
			}
		}
		else if (button == _buttonShare)
		{
			if(SocialManager.instance.IsLoggedIn())
			{
				StartSharing();
			}
			else
			{
				// When not logged in, this tap only starts the log-in; sharing does not begin
				// until share is pressed again.
				SocialManager.instance.LogIn();
			}
			
		}
		else if (button == _buttonPrev)
		{
			_trailSelector.MoveToPrevTrail();
		}
		else if (button == _buttonNext)
		{
			_trailSelector.MoveToNextTrail();
		}
	}
	
	private void Update()
	{
		if(_buttonShare != null)
		{
			float buttonShareDest = 1;
			// Share is offered only for an unlocked trail other than "Blue" and while no share is
			// running; otherwise its target scale is 0.
			if(_trailSelector.selectedTrail.unlocked && !_trailSelector.selectedTrail.trailId.Equals("Blue") && !_sharing) 
			{
				buttonShareDest = 1.0f;
			}
			else
			{
				buttonShareDest = 0;
			}
			// Merge eases the scale toward the target at a rate of 5 per second of frame time
			// instead of snapping to it.
			_buttonShare.scale = NMMath.Merge(_buttonShare.scale,buttonShareDest,5.0f * Core.time);
			_buttonShareProgress += 3.0f * Core.time;
			// Progress grows 3 per second, and only integer parts 4 and 5 of each 6-unit cycle
			// wobble, so the button wobbles for about 2/3 s of every 2 s, at 3 swings a second and
			// up to 4 degrees. Example: progress 4.25 gives 4 % 6 = 4 > 3 and sin(8.5π) = 1, so
			// the rotation is 4.
			if((int)_buttonShareProgress % 6 > 3)
			{
				_buttonShare.rotation = Mathf.Sin(_buttonShareProgress * Mathf.PI * 2) * 4;
			}
			else
			{
				_buttonShare.rotation = 0;
			}
		}
		
		if(_sharing)
		{
			// The share only advances while this dialog pumps SocialManager.Update; reaching Idle
			// ends sharing and restores the three buttons.
			SocialManager.instance.Update(Core.time);
			if(SocialManager.instance.state == SocialManagerStates.Idle)
			{
				_sharing = false;
				Go.to(_buttonShare,0.2f,new TweenConfig().floatProp("scale",1));
				Go.to(_buttonPrev,0.2f,new TweenConfig().floatProp("scale",1));
				Go.to(_buttonNext,0.2f,new TweenConfig().floatProp("scale",1));
			}
		}
	}

}
