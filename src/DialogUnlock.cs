/*
 * Runs the reveal of a prize from a gift box, either a trail or a diamond gift, as a state machine
 * advanced in Update. In Trail mode the dialog starts in Waiting behind an open button. That
 * button is free when a trail is passed in and priced otherwise, and pressing it unlocks and saves
 * the trail and sets Idle. Gift mode starts in Idle at once. Idle, Shake, Unbox and Done then play
 * a drumroll and shake, burst the box with confetti, award or show the prize, and finally add a
 * full-screen tap target that hides the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trail reveals a trail preview and a share button; Gift reveals a diamond count and a double-it
/// button.
/// </summary>
public enum DialogUnlockModes
{
	Trail,
	Gift
}

/// <summary>
/// Waiting has no case in Update's switch, so the sequence is frozen there until the unlock button
/// sets Idle; nothing leaves Done.
/// </summary>
public enum DialogUnlockStates
{
	Idle,
	Waiting,
	Shake,
	Unbox,
	Done
}

public class DialogUnlock : DialogMmmFingers2 
{
	private FSprite _rays1;
	private FSprite _rays2;
	
	private Confetti _confetti;
	
	private FAtlasElement _confettiElement;
	private List<Color> _confettiColors = new List<Color>();
	
	private FContainer _giftContainer;
	private TrailPreview _trailPreview;
	
	private NMLabel _labelTapToContinue;
	
	/// <summary>
	/// Half-range of the whole-dialog jitter in Update; Shake() sets it to 2.
	/// </summary>
	private float _shakeAmount = 5.0f;
	
	private FSpacer _boxContainer;
	
	private GravitySprite _boxLid;
	private GravitySprite _box;
	private FSprite _eyes;
	
	/// <summary>
	/// Seconds until the next blink; it starts at 0, so a blink begins on the first frame.
	/// </summary>
	private float _nextBlinkTime;
	private float _blinkProgress;
	private bool _blinking;
	
	/// <summary>
	/// Box position captured when shaking starts; ShakeGift jitters around it by ±2 each frame.
	/// </summary>
	private float _shakeBaseX;
	private float _shakeBaseY;
	
	private DialogUnlockStates _unlockState;
	private float _unlockProgress;
	
	private FButton _buttonContinue;
	private NMButton _buttonUnlock;
	private NMButton _buttonAction;
	private NMButton _buttonDouble;
	
	private NMLabel _labelAmount;
	private NMLabel _labelShadow;
	/// <summary>
	/// Done counts the displayed value up by 1 per frame until it reaches the target.
	/// </summary>
	private int _displayedAmount;
	private int _amountDest;
	
	private bool _sharing;
	private float _buttonShareProgress;
	
	private int _giftAmount;
	
	private bool _shaking;
	private float _shakeTime;
	
	private DialogUnlockModes _mode;
	
	private TrailInfo _trailInfo;
	
	public DialogUnlock(DialogUnlockModes mode,TrailInfo trailInfo = null, string freeGiftText = null) : base("DialogUnlock")
	{
		_mode = mode;
		StartContent();
		
		if(_mode == DialogUnlockModes.Trail)
		{
			AddHeader(TextManager.GetInstance().GetText("UNLOCK_TRAIL_UNLOCKED"),float.MaxValue);
		}
		else
		{
			AddHeader(TextManager.GetInstance().GetText("FREE_DIAMONDS"),float.MaxValue);
		}
		
		FSprite dummy = AddDummy(2);
		
		dummy.width = Defines.CLIPPED_GUI_WIDTH - Defines.GUI_SPACING * 8.0f;
		
		_labelTapToContinue = new NMLabel(Defines.font,TextManager.GetInstance().GetText("TAP_TO_CONTINUE"),Defines.textFontSizeSmall,-1,-1);
		_labelTapToContinue.color = Defines.textColor;
		// Starts invisible; the Done state fades it in after one second there.
		_labelTapToContinue.alpha = 0;
		_content.AddChild(_labelTapToContinue);
		
		// Two additive ray sprites start invisible; the pop tweens them in, and Update keeps them
		// on the gift container and spins them in opposite directions.
		_rays1 = new FSprite("Particles/Rays");
		_rays1.shader = FShader.Additive;
		_rays1.scale = 2.5f;
		_rays1.alpha = 0;
		_content.AddStaticChild(_rays1);
		
		_rays2 = new FSprite("Particles/Rays");
		_rays2.shader = FShader.Additive;
		_rays2.scale = 2.5f;
		_rays2.alpha = 0;
		_content.AddStaticChild(_rays2);
		
		_giftContainer = new FContainer();
		_content.AddChild(_giftContainer);
		
		if(_mode == DialogUnlockModes.Trail)
		{
			// A passed-in trail is the free path; otherwise a random prize trail is drawn from
			// TrailData and priced on the open button.
			if(trailInfo != null)
			{
				_trailInfo = trailInfo;
			}
			else
			{
				_trailInfo = TrailData.instance.GetRandomPrizeTrail();
			}
			
			_trailPreview = new TrailPreview(_trailInfo,false);
			_content.AddStaticChild(_trailPreview);
			// The preview is added at scale 0 and only appears when the box pops.
			_trailPreview.scale = 0;
		}
		else
		{
			FSpacer giftSpacer = new FSpacer(FSpacerType.Vertical,false);
			giftSpacer.spacing = Defines.GUI_SPACING;
			
			FSprite diamondIcon = new FSprite("Diamond");
			giftSpacer.AddChild(diamondIcon);
			
			// The amount is read once; AwardFreeGift credits this value, and DoublePrice doubles
			// only the counting target.
			_giftAmount = FreeGiftManager.instance.GetGiftAmount();
			
			_labelAmount = new NMLabel(Defines.font,"x"+_giftAmount,Defines.headerFontSize,-1,-1);
			_labelAmount.color = Defines.headerShadowColor;
			giftSpacer.AddChild(_labelAmount);
			
			_displayedAmount = _giftAmount;
			_amountDest = _giftAmount;
			giftSpacer.UpdatePositions();
			
			// A second label, offset by headerShadowOffset and moved behind the first, gives the
			// count a two-colour look; Done updates both texts together.
			_labelShadow = new NMLabel(Defines.font,"x"+_giftAmount,Defines.headerFontSize,-1,-1);
			_labelShadow.x = _labelAmount.x + Defines.headerShadowOffset.x;
			_labelShadow.y = _labelAmount.y + Defines.headerShadowOffset.y;
			_labelShadow.color = Defines.headerTextColor;
			giftSpacer.AddStaticChild(_labelShadow);
			_labelShadow.MoveToBack();
			
			_giftContainer.AddChild(giftSpacer);

		}

		// Gift content stays hidden until the pop; Trail mode shows the container at once, while
		// Gift mode grows it from 0.25.
		_giftContainer.alpha = 0;
		_giftContainer.scale = 0;
		
		// The lid and front are stacked vertically; the eyes are a static child that Update
		// repositions on the front every frame.
		_boxContainer = new FSpacer(FSpacerType.Vertical,false);
		
		_boxLid = new GravitySprite("Gift_Lid");
		_boxContainer.AddChild(_boxLid);
		
		_box = new GravitySprite("Gift_Front");
		_boxContainer.AddChild(_box);
		
		_eyes = new FSprite("Gift_Eyes");
		_boxContainer.AddStaticChild(_eyes);
		
		_boxContainer.UpdatePositions();
		
		_content.AddChild(_boxContainer);
		
		NMLabel freeText = null;

		// The extra text appears only on the free path, when a trail was passed in; Gift mode with
		// no trail adds no text.
		if(trailInfo != null)
		{
			freeText = new NMLabel(Defines.font,freeGiftText,Defines.textFontSizeSmall,-1,-1);
			freeText.lineSpacing = Defines.lineSpacing;
			freeText.color = Defines.textColor;
			freeText.FitToWidth(Defines.CLIPPED_GUI_WIDTH - (Defines.GUI_SPACING * 4),-1);
			_content.AddChild(freeText);
		}
		
		// The action button shares in Trail mode and offers doubling in Gift mode; it starts
		// hidden and appears only after the pop.
		if(_mode == DialogUnlockModes.Trail)
		{
			AddDummy(5);
			_buttonAction = NMButton.CreateWithLabel("Button",Defines.font,Defines.buttonFontSize,Defines.buttonTextColor,TextManager.GetInstance().GetText("SHARE"),Defines.buttonTextOffset,true,10.0f);
		}
		else
		{
			_buttonAction = NMButton.CreateWithLabel("Button",Defines.font,Defines.buttonFontSize,Defines.buttonTextColor,TextManager.GetInstance().GetText("DOUBLE_IT"),Defines.buttonTextOffset,true,10.0f);
		}
		_content.AddChild(_buttonAction);
		
		_confetti = new Confetti(50);
		AddChild(_confetti);
		
		// Each confetti piece uses the blank atlas element tinted with one of the five colours
		// below, picked at random.
		_confettiElement = Futile.atlasManager.GetElementWithName("Blank");
		
		_confettiColors.Add(Color.red);
		_confettiColors.Add(Color.green);
		_confettiColors.Add(Color.yellow);
		_confettiColors.Add(Color.magenta);
		_confettiColors.Add(RXColor.GetColorFromHex(0xff8c00));
		
		EndContent(DialogModes.FixedSize);
		
		AddHeaderbackground();
		
		_unlockState = DialogUnlockStates.Idle;
		
		// Only the paid path gets a close button; the free path offers no way out before opening.
		if(_mode == DialogUnlockModes.Trail)
		{
			if(trailInfo == null)
			{
				AddCornerCloseButton(true);
			}
			
			if(trailInfo != null)
			{
				_buttonUnlock = NMButton.CreateWithLabel("Button",Defines.font,Defines.buttonFontSize,Defines.buttonTextColor,TextManager.GetInstance().GetText("OPEN_FREE"),Defines.buttonTextOffset,true,10.0f);
			}
			else
			{
				FSpacer unlockSpacer = new FSpacer(FSpacerType.Horizontal,false);
				
				
				// For these languages the button reads the label, the icon, then "x" and the
				// lowest price; otherwise the icon comes first and the OPEN text takes the price
				// as its format argument.
				if(Settings.instance.language.Equals("Spanish") || Settings.instance.language.Equals("Spanish_Spain") || Settings.instance.language.Equals("French"))
				{	
					NMLabel openLabel = new NMLabel(Defines.font,TextManager.GetInstance().GetText("OPEN"),Defines.buttonFontSize,-1,-1);
					openLabel.color = Defines.buttonTextColor;
					unlockSpacer.AddChild(openLabel);
				
					FSprite icon = new FSprite("Diamond_Small");
					unlockSpacer.AddChild(icon);
				
					NMLabel diamondLabel = new NMLabel(Defines.font,string.Format("x{0}",TrailData.instance.FindLowestPriceForLockedTrail()),Defines.buttonFontSize,-1,-1);
					diamondLabel.color = Defines.buttonTextColor;
					unlockSpacer.AddChild(diamondLabel);
				}
				else
				{
					FSprite icon = new FSprite("Diamond_Small");
					unlockSpacer.AddChild(icon);
				
					NMLabel openLabel = new NMLabel(Defines.font,string.Format(TextManager.GetInstance().GetText("OPEN"),TrailData.instance.FindLowestPriceForLockedTrail()),Defines.buttonFontSize,-1,-1);
					openLabel.color = Defines.buttonTextColor;
					unlockSpacer.AddChild(openLabel);
				}
				
				unlockSpacer.UpdatePositions();
				_buttonUnlock = NMButton.CreateWithContent("Button",unlockSpacer);
				
				
			}
			// The unlock button takes the hidden action button's place, so only one of them shows
			// at a time.
			_buttonUnlock.x = _buttonAction.x;
			_buttonUnlock.y = _buttonAction.y;
			_content.AddStaticChild(_buttonUnlock);
			// Trail mode waits for the open press; Gift mode keeps Idle and starts the reveal
			// immediately.
			_unlockState = DialogUnlockStates.Waiting;
		
			
		}
	

		_headerSpacer.scale = 0;
		_headerSpacer.alpha = 0;
		
		_headerBackground.scale = 0;
		_headerBackground.alpha = 0;
		
		_buttonAction.scale = 0;
		_buttonAction.isVisible = false;
		
		if(freeText != null)
		{
			freeText.MoveToBack();
		}
		
		// Reset here because the tap-to-continue exit does not set it.
		_lastPressedButtonData = string.Empty;

		ListenForUpdate(Update);
	}

	public override void HandleAddedToStage ()
	{
		// The unlock button exists only in Trail mode and the close button only on the paid path,
		// so both are null-checked.
		if(_buttonAction != null)
		{
			_buttonAction.SignalRelease += HandleButtonRelease;
		}

		if(_buttonUnlock != null)
		{
			_buttonUnlock.SignalRelease += HandleButtonRelease;
		}
		if(_buttonClose != null)
		{
			_buttonClose.SignalRelease += HandleButtonRelease;
		}
		base.HandleAddedToStage ();
	}
	
	public override void HandleRemovedFromStage ()
	{
		if(_buttonAction != null)
		{
			_buttonAction.SignalRelease -= HandleButtonRelease;
		}
		if(_buttonUnlock != null)
		{
			_buttonUnlock.SignalRelease -= HandleButtonRelease;
		}
		if(_buttonClose != null)
		{
			_buttonClose.SignalRelease -= HandleButtonRelease;		
		}		
		base.HandleRemovedFromStage ();
	}
	
	private void HandleButtonRelease(FButton button)
	{
		// Close unsubscribes itself so taps during the slide-out do not repeat the hide.
		if(button == _buttonClose)
		{
			Hide(DialogAnimations.SlideUp);
			_lastPressedButtonData = button.data;
			
			if(_buttonClose != null)
			{
				_buttonClose.SignalRelease -= HandleButtonRelease;
			}
		}
		else if (button == _buttonAction)
		{
			if(_mode == DialogUnlockModes.Trail)
			{
				SharePressed();
			}
			else
			{
                DoubleItPressed();
			}
		}
		else if (button == _buttonUnlock)
		{
			// The price is subtracted without a balance check here, so this button is expected to
			// be shown only when affordable. Only the paid path has a close button; a free trail
			// costs nothing.
			_trailInfo.unlocked = true;
			TrailData.instance.Save();

			Settings.instance.activeTrail = _trailInfo.trailId;
			Settings.instance.Save();
			
			if(_buttonClose != null)
			{
				Stats.instance.diamondsBalance -= _trailInfo.price;
			}
			
			// Reset counter for unlock button ignored in a row
			Stats.instance.ignoredUnlockButtons = 0;

			Stats.instance.Save();
			
			
			// The unlock button shrinks away and its field is cleared so it cannot be matched
			// again; the close button fades out and is removed, and its field is cleared too.
			Go.to(_buttonUnlock,0.2f,new TweenConfig().floatProp("scale",0));
			_buttonUnlock = null;
			
			if(_buttonClose != null)
			{
				Go.to(_buttonClose,0.2f,new TweenConfig().floatProp("alpha",0).removeWhenComplete());
				_buttonClose = null;
			}

			// Idle starts the drumroll and shake after half a second.
			_unlockState = DialogUnlockStates.Idle;
		}
	}

	private void SharePressed()
	{
		// When not logged in, only the log-in starts; the share waits for another press.
		if(SocialManager.instance.IsLoggedIn())
		{
			_sharing = true;
		}
		else
		{
			SocialManager.instance.LogIn();
		}

		if(_sharing)
		{
			// The action button and hint shrink while sharing. Update scales the hint back when
			// SocialManager returns to Idle but leaves the action button hidden.
			Go.to(_buttonAction,0.3f,new TweenConfig().floatProp("scale",0));
			Go.to(_labelTapToContinue,0.3f,new TweenConfig().floatProp("scale",0));

			Stats.instance.skipNextSessionReset = true;
			
			// The last score gets thousands separators, for example 12345 becomes "12,345", inside
			// the share text.
			string message = string.Format(TextManager.GetInstance().GetText("SHARE_TEXT_UNLOCK"),Stats.instance.scoreLast.ToString("#,##0"));
			

			SocialManager.instance.Share(message,ShareTypes.Normal);
		}
	}
	
	private void DoubleItPressed()
	{
        // The button shrinks after half a second either way; when no ad is ready, a failure
        // message is queued instead of the ad.
        Go.to(_buttonAction,0.3f,new TweenConfig().setDelay(0.5f).floatProp("scale",0));
		
		if(!AdsManager.instance.DoubleUpAdAvailable())
		{
			MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("TWEET_FAILED_HEADER"),string.Empty,"Cancel",1.0f,3.0f);
		}
		else
		{
			AdsManager.instance.ShowIncentivizedAd();
		}
	}
	
	
	private void SpawnDiamonds(float xPos, float yPos, int amount)
	{
		// At most 30 diamonds spawn, so a gift of 50 spawns 30. The first 15 get angles in [0, π),
		// whose non-negative sine sends them upward, and the rest may go any direction. Speed is
		// 100 to 400, and vertical speed is boosted by 1.25.
		amount = Math.Min(30,amount);
		float vy,vx,dist;
		
		for(int i = 0; i < amount; i++)
		{
			GravitySprite diamond = new GravitySprite("Diamond");
			diamond.scale = 0.5f;
			
			diamond.x = xPos + NMRandom.Range(-50,50);
			diamond.y = yPos;

			float angle = NMRandom.Float(Mathf.PI * 2);
			
			if(i < 15)
			{
				angle = NMRandom.Float(Mathf.PI);
			}
			
			dist = NMRandom.Range(100,400);
			
			vx = Mathf.Cos(angle) * dist;
			vy = Mathf.Sin(angle) * dist * 1.25f;
			
			diamond.Move(vx,vy,NMRandom.Range(-100,100),NMRandom.Range(0.0f,0.1f));
						
			AddChild(diamond);
			
			// Each diamond is placed behind the gift container so the count stays on top.
			diamond.MoveBehindOtherNode(_giftContainer);
		}
	}
	
	public void DoublePrice()
	{
		// Doubling the target makes Done count the label up one per frame, for example 20 to 40
		// over 20 frames; the burst reuses the original amount.
		_amountDest *= 2;
		SoundPlayer.instance.PlaySoundDelayed("Unlock",0.25f);
		SpawnDiamonds(_giftContainer.x,_giftContainer.y,_giftAmount);
	}
	
	private void Shake()
	{
		_shaking = true;
		_shakeTime = 0.25f;
		_shakeAmount = 2;
	}
	
	private void AddEggFragment(float xPos, float yPos)
	{
		GravitySprite fragment = new GravitySprite("Egg_Fragment");
		fragment.x = xPos;
		fragment.y = yPos;
	
		fragment.Move(NMRandom.Range(-150,150),NMRandom.Range(-50,100),NMRandom.Range(-90,90),0);
		AddChild(fragment);
		
	}
	
	private void AddFragments(float spacingH, float spacingV, int amount)
	{
		for(int i = 0; i < amount; i++)
		{
			AddEggFragment(NMRandom.Range(-spacingH * 0.5f,spacingH *0.5f),NMRandom.Range(-spacingV * 0.5f,spacingV *0.5f));
		}
	
	}

	private void AskToEnableReminders()
	{
	}
	
	private void AwardFreeGift()
	{
		// The balance is credited and saved, then the gift manager records the opening, so both
		// are persisted at the pop.
		Stats.instance.diamondsBalance += _giftAmount;
		Stats.instance.lastFreeGiftAmount = _giftAmount;
		Stats.instance.Save();
		
		FreeGiftManager.instance.GiftOpened();
		FreeGiftManager.instance.Save();

		SpawnDiamonds(_giftContainer.x,_giftContainer.y,_giftAmount);
		
		// The double-it button appears only if an ad is available at the moment of the award.
		if(AdsManager.instance.DoubleUpAdAvailable())
		{
			_buttonAction.isVisible = true;
			Go.to(_buttonAction,0.5f,new TweenConfig().setDelay(0.5f).floatProp("scale",1).setEaseType(EaseType.BackOut));
		}
		
		// Check if this is the third gift
		if(FreeGiftManager.instance.nrOfGiftsClaimed == 3 && Settings.instance.giftRemindersOn == false)
		{
			AskToEnableReminders();
		}
		
	}
	
	private void ShakeGift()
	{
		// Offsets are taken from the saved base each frame rather than accumulated, so the box
		// never drifts.
		_boxContainer.x = _shakeBaseX + NMRandom.Range(-2,2);
		_boxContainer.y = _shakeBaseY + NMRandom.Range(-2,2);
	}
	
	private void ScaleGift(float scl)
	{
		_boxContainer.scale = scl;
	}

	public void Update()
	{
		float dt = Core.time;
		
		_confetti.Update(Core.time);	
				
		if(_sharing)
		{
			SocialManager.instance.Update(Core.time);
			
			if(SocialManager.instance.state == SocialManagerStates.Idle)
			{
				Go.to(_labelTapToContinue,0.3f,new TweenConfig().floatProp("scale",1.0f));
				_sharing = false;
			}

		}
		
		// Same wobble timing as the trail dialog's share button: up to 4 degrees during integer
		// parts 4 and 5 of each 6-unit cycle of progress, which grows 3 per second.
		_buttonShareProgress += 3.0f * dt;
		if((int)_buttonShareProgress % 6 > 3)
		{
			_buttonAction.rotation = Mathf.Sin(_buttonShareProgress * Mathf.PI * 2) * 4;
		}
		else
		{
			_buttonAction.rotation = 0;
		}
				
		if(_shaking)
		{
			// While the timer runs, the whole dialog jumps to a random offset within ±_shakeAmount
			// each frame; when it expires, the dialog returns to 0,0 and shaking stops.
			if(_shakeTime > 0)
			{
				_shakeTime -= dt;
				
				x = NMRandom.Range(-_shakeAmount,_shakeAmount);
				y = NMRandom.Range(-_shakeAmount,_shakeAmount);

			}
			else
			{
				x = 0;
				y = 0;
				
				_shaking = false;
			}
			
		}

		
		switch(_unlockState)
		{
			case DialogUnlockStates.Idle:
				// Idle lasts half a second at rate 2, then saves the box position as the shake
				// base.
				_unlockProgress += dt * 2.0f;
			
				if(_unlockProgress >= 1)
				{
					_shakeBaseX = _boxContainer.x;
					_shakeBaseY = _boxContainer.y;

					SoundPlayer.instance.PlaySound("Drumroll");

					_unlockState = DialogUnlockStates.Shake;
					_unlockProgress = 0;
				}
				break;
			
			case DialogUnlockStates.Shake:
				// Shake lasts about 1.33 s at rate 0.75 while the box jitters and grows from 1 to
				// 1.4 along an in-back ease.
				_unlockProgress += dt * 0.75f;
				
				ShakeGift();
				ScaleGift(NMMath.Lerp_ease(1.0f,1.4f,_unlockProgress,EaseMethods.easeMethodInBack));
			
				if(_unlockProgress >= 1)
				{
					// The lid is launched upward and the front drops, each with a random spin;
					// then 50 confetti pieces are scattered across the whole screen.
					_boxLid.Move(NMRandom.Range(-50,50),NMRandom.Range(500,1000),NMRandom.Range(-100,100),0);
					_box.Move(0,-100,NMRandom.Range(-30,30),0);
					
					MmmFingers2Main.instance.Flash();
					
					for(int i = 0; i < 50; i++)
					{
						float x = NMRandom.Range(-Futile.screen.halfWidth ,Futile.screen.halfWidth );
						float y = NMRandom.Range(-Futile.screen.halfHeight  ,Futile.screen.halfHeight  );
					
						_confetti.AddConfetti(x,y,_confettiElement,_confettiColors[NMRandom.Int(_confettiColors.Count)]);
					}
					
					SoundPlayer.instance.PlaySound("Pop");
					
					if(_mode == DialogUnlockModes.Gift)
					{
						SoundPlayer.instance.PlaySoundDelayed("Trail",0.25f);
					}
					else
					{
						SoundPlayer.instance.PlaySoundDelayed("Trail",0.25f);
					}
					
					
					// Trail mode grows the preview out of the box position; Gift mode grows the
					// gift container from 0.25 to 1.
					if(_mode == DialogUnlockModes.Trail)
					{
						_giftContainer.alpha = 1;
						_giftContainer.scale = 1;
						
						_trailPreview.scale = 0.25f;
						_trailPreview.x = _boxContainer.x;
						_trailPreview.y = _boxContainer.y;
					
						Go.to(_trailPreview,0.3f,new TweenConfig().setDelay(0.1f).floatProp("scale",1).setEaseType(EaseType.BackOut));
					}
					else
					{
						_giftContainer.alpha = 1;
						_giftContainer.scale = 0.25f;
					
						Go.to(_giftContainer,0.3f,new TweenConfig().setDelay(0.1f).floatProp("scale",1).setEaseType(EaseType.BackOut));
					}
					
					Go.to(_rays1,0.3f,new TweenConfig().floatProp("alpha",1.5f));
					Go.to(_rays2,0.3f,new TweenConfig().floatProp("alpha",1.5f));
					
					_rays1.scale = 0.25f;
					_rays2.scale = 0.25f;
				
					Go.to(_rays1,0.3f,new TweenConfig().floatProp("scale",2.5f));
					Go.to(_rays2,0.3f,new TweenConfig().floatProp("scale",2.5f));
					
					// The header background follows 0.1 s after the pop and the header text 0.2 s
					// after it.
					Go.to(_headerBackground,0.3f,new TweenConfig().setDelay(0.1f).floatProp("scale",1).setEaseType(EaseType.BackOut));
					Go.to(_headerBackground,0.3f,new TweenConfig().setDelay(0.1f).floatProp("alpha",1).setEaseType(EaseType.Linear));
					
					Go.to(_headerSpacer,0.3f,new TweenConfig().setDelay(0.2f).floatProp("scale",1).setEaseType(EaseType.BackOut));
					Go.to(_headerSpacer,0.3f,new TweenConfig().setDelay(0.2f).floatProp("alpha",1).setEaseType(EaseType.Linear));
					
					if(_mode == DialogUnlockModes.Trail)
					{
						_buttonAction.isVisible = true;
						Go.to(_buttonAction,0.5f,new TweenConfig().setDelay(0.5f).floatProp("scale",1).setEaseType(EaseType.BackOut));
					}
					else
					{
						// Gift mode pays out here, once per dialog, because the state leaves Shake
						// immediately after.
						AwardFreeGift();
					}
					
					_unlockState = DialogUnlockStates.Unbox;
					_unlockProgress = 0;
				}
				break;
			
			case DialogUnlockStates.Unbox:
				_unlockProgress += dt;
				if(_unlockProgress >= 1)
				{
					_unlockState = DialogUnlockStates.Done;
					_unlockProgress = 0;
			
					// After the one-second Unbox, an invisible full-screen button is added, and
					// the action button is brought above it so it stays tappable.
					_buttonContinue = new FButton("Empty");
					_buttonContinue.sprite.width = Futile.screen.width;
					_buttonContinue.sprite.height = Futile.screen.height;
					
					_content.AddStaticChild(_buttonContinue);
					_buttonAction.MoveToFront();

					LocalAchievements.instance.Check(false);

					// Tapping anywhere removes the button and hides the dialog; this path leaves
					// _lastPressedButtonData unset.
					_buttonContinue.SignalRelease += delegate(FButton button) 
					{
						button.RemoveFromContainer();
						Hide(DialogAnimations.SlideUp);
					};
				}
				break;
				
		
			case DialogUnlockStates.Done:
				_unlockProgress += dt;
				
				// The tap hint fades in only after a further second in Done.
				if(_unlockProgress > 1)
				{
					_labelTapToContinue.alpha = NMMath.Merge(_labelTapToContinue.alpha,1.0f,5.0f * Core.time);
				}
				// In Trail mode both counts stay 0, since doubling 0 gives 0, so the labels, which
				// exist only in Gift mode, are never touched.
				if(_displayedAmount < _amountDest)
				{
					_displayedAmount ++;
					_labelAmount.text = "x"+_displayedAmount;
					_labelShadow.text = "x"+_displayedAmount;
				}
				
				break;
			
		}
		
		
		// The rays follow the gift container and counter-rotate at 20 and 50 degrees per second.
		_rays1.x = _giftContainer.x;
		_rays1.y = _giftContainer.y;
		_rays2.x = _rays1.x;
		_rays2.y = _rays1.y;
		
		_rays1.rotation += 20 * dt;
		_rays2.rotation -= 50 * dt;
		
		
		// The eyes ride 14 units along the front's rotated up axis: at rotation 0 they sit 14
		// above its centre, and at 90 degrees they sit 14 to the right.
		float rotationInRad = NMMath.DegreesToRadians(_box.rotation);

		_eyes.x = _box.x + Mathf.Sin(rotationInRad) * 14;
		_eyes.y = _box.y +  Mathf.Cos(rotationInRad) * 14;
		
		_eyes.rotation = _box.rotation;
		
		if(_blinking)
		{
			// A blink takes about 1/6 s at rate 6, after which the next one is scheduled 1.5 to 4
			// s away.
			_blinkProgress += Core.time * 6;
			
		
			_eyes.scaleY = 1.0f -(NMMath.C_curve(NMMath.EaseOutSine(_blinkProgress)));
			
			if(_blinkProgress >= 1)
			{
				_eyes.scaleY = 1;
				_blinking = false;

				_nextBlinkTime = NMRandom.Range(1.5f,4.0f);
			}			
		}
		else
		{
			_nextBlinkTime -= Core.time;
			
			if(_nextBlinkTime <= 0)
			{
				_blinkProgress = 0;
				_blinking = true;
			}
		}
	}
	
	public DialogUnlockModes mode
	{
		get { return _mode; }
	}
	
}
