/*
 * Builds and runs the settings dialog. The constructor lays out toggle buttons for sound effects,
 * music and haptics, a splatter colour picker and a column of action buttons, then stretches those
 * buttons to one shared width. HandleAddedToStage wires each created button to
 * HandleButtonRelease, and also the store's buy and restore events when the remove-ads row exists;
 * HandleRemovedFromStage undoes the same set. A toggle flips a field on Settings.instance, saves
 * it and calls the matching Update method, which swaps the sprite and, for music and sound,
 * applies the setting. Results the parent must act on are passed through _lastPressedButtonData
 * once the dialog hides.
 */
using System;
using Random = System.Random;
using UnityEngine;

public class DialogSettings : DialogMmmFingers2 {
	private NMButton _buttonMusic;
	private NMButton _buttonSoundFx;
	private NMButton _buttonGiftReminders;
	private NMButton _buttonDailyChallengeReminders;
	private NMButton _buttonHaptic;
	private FSpacer _splatterColorSpacer;
	private NMButton _buttonPrevSplatterColor;
	private NMLabel _labelSplatterColor;
	private NMButton _buttonNextSplatterColor;

	/// <summary>
	/// Widest entry measured while building the action column. It starts at 0 and ends as the width
	/// every row is stretched to.
	/// </summary>
	private float _maxWidth;
	private NMButton _buttonFacebookJalneRen;
	private NMButton _buttonLanguage;
	private FSpacer _spacerRemoveAds;
	private NMButton _buttonRemoveAds;
	private NMButton _buttonRestore;
	private NMButton _buttonCredits;

	/// <summary>
	/// Set while a purchase or restore is pending. HideProgressIndicator clears it after starting
	/// the fade-out.
	/// </summary>
	private ProgressIndicator _progressIndicator;

	/// <summary>
	/// Builds the whole layout once. Order matters: each spacer's UpdatePositions must run after
	/// its children are added, and for the button column, after the widths have been equalised.
	/// </summary>
	public DialogSettings() : base("DialogSettings") {
		StartContent();
		AddHeader(TextManager.GetInstance().GetText("SETTINGS"), 220);

		AddDummy(1);

		// ToggleButtons
		FSpacer spacer1 = new FSpacer(FSpacerType.Vertical);
		FSpacer spacerH = new FSpacer(FSpacerType.Horizontal);
		spacerH.spacing = Defines.GUI_SPACING * 4;
		spacerH.marginTop = Defines.GUI_SPACING * 1;
		spacer1.AddChild(spacerH);

		_buttonSoundFx = CreateCheckBox(string.Empty, 100, "Button_Sound_On", FSpacerType.Vertical, spacerH);
		// Called straight after creation so the icon shows the saved state instead of the On
		// sprite passed to CreateCheckBox, and so the saved setting is applied to audio.
		UpdateSoundFxButton();

		_buttonMusic = CreateCheckBox(string.Empty, 100, "Button_Music_On", FSpacerType.Vertical, spacerH);
		UpdateMusicButton();

		_buttonHaptic = CreateCheckBox(string.Empty, 100, "Button_Haptic_On", FSpacerType.Vertical, spacerH);
		UpdateHapticButton(false);
		
		spacerH.UpdatePositions();

		AddDummy(10, spacer1);
		FSprite lineDivider1 = AddLine(100, spacer1);
		AddDummy(10, spacer1);

		spacer1.UpdatePositions();
		_content.AddChild(spacer1);

		NMLabel splatterLabel = new NMLabel(Defines.font, TextManager.GetInstance().GetText("SPLATTER_COLOR"), Defines.textFontSize);
		splatterLabel.color = Defines.textColor;
		_content.AddChild(splatterLabel);
		
		// SplatterColorSpacer
		_splatterColorSpacer = new FSpacer(FSpacerType.Horizontal);
		_splatterColorSpacer.spacing = Defines.GUI_SPACING;

		_buttonPrevSplatterColor = NMButton.Create("Button_Prev_Small");
		_splatterColorSpacer.AddChild(_buttonPrevSplatterColor);

		_labelSplatterColor = new NMLabel(Defines.font, string.Empty, Defines.textFontSize);
		_labelSplatterColor.color = Defines.textColor;
		_splatterColorSpacer.AddChild(_labelSplatterColor);

		_buttonNextSplatterColor = NMButton.Create("Button_Next_Small");
		_splatterColorSpacer.AddChild(_buttonNextSplatterColor);
		_splatterColorSpacer.UpdatePositions();
		_content.AddChild(_splatterColorSpacer);
		// Fills the empty colour label from the saved index and then re-lays out the row, so the
		// previous and next buttons sit around the real label width.
		UpdateSplatterColor();

		FSprite lineDivider2 = AddLine(100);

		FSpacer spacerButtons = new FSpacer(FSpacerType.Vertical);
		spacerButtons.marginTop = Defines.GUI_SPACING;
		spacerButtons.spacing = Defines.GUI_SPACING * 2;

		_content.AddChild(spacerButtons);

		// Facebook JalneRen Button
		_buttonFacebookJalneRen = CreateButtonWithBadge("JalneRen", "Facebook_Small");
		spacerButtons.AddChild(_buttonFacebookJalneRen);
		// Each Mathf.Max keeps the largest width seen so far, so button widths of 180, 220 and 200
		// leave _maxWidth at 220.
		_maxWidth = Mathf.Max(_maxWidth, _buttonFacebookJalneRen.sprite.width);
		// Language Button
		_buttonLanguage = CreateButton(TextManager.GetInstance().GetText("LANGUAGE"));
		_buttonLanguage.data = "LANGUAGE";
		spacerButtons.AddChild(_buttonLanguage);

		_maxWidth = Mathf.Max(_maxWidth, _buttonLanguage.sprite.width);


		_buttonCredits = CreateButton(TextManager.GetInstance().GetText("CREDITS"));
		spacerButtons.AddChild(_buttonCredits);

		_maxWidth = Mathf.Max(_maxWidth, _buttonCredits.sprite.width);

		// The remove-ads row appears only when store purchases are available and the saved flag is
		// not 1. PlayerPrefs.GetInt returns 0 for a missing key, so the row shows when the flag
		// has never been written.
		if (StoreManager.instance.AreInAppPurchasesAvailable() && PlayerPrefs.GetInt("HasMadeRemoveAdsPurchase") != 1) {
			_spacerRemoveAds = new FSpacer(FSpacerType.Horizontal);
			_spacerRemoveAds.spacing = Defines.GUI_SPACING;
			_buttonRemoveAds = CreateButton(TextManager.GetInstance().GetText("REMOVE_ADS"));
			_buttonRemoveAds.data = "REMOVEADS";
			_spacerRemoveAds.AddChild(_buttonRemoveAds);
			_buttonRestore = NMButton.Create("Button_Restore");
			_spacerRemoveAds.AddChild(_buttonRestore);
			_spacerRemoveAds.UpdatePositions();
			spacerButtons.AddChild(_spacerRemoveAds);
			// The whole row, including the restore button and the spacing, counts toward the
			// shared width.
			_maxWidth = Mathf.Max(_maxWidth, _spacerRemoveAds.width);
		}

		// Widths are equalised only after every candidate has been measured, so all rows share the
		// final maximum.
		_buttonFacebookJalneRen.UpdateWidth(_maxWidth);
		_buttonLanguage.UpdateWidth(_maxWidth);
		_buttonCredits.UpdateWidth(_maxWidth);

		if (_spacerRemoveAds != null) {
			// The remove-ads button is shortened by one spacing step and its row is laid out
			// again, because the button's new width moves the restore button beside it.
			_buttonRemoveAds.UpdateWidth(_maxWidth - Defines.GUI_SPACING);
			_spacerRemoveAds.UpdatePositions();
		}
		
		// Final layout of the column, after every width change above.
		spacerButtons.UpdatePositions();
		
		EndContent(DialogModes.FixedSize);
		
		AddCornerCloseButton(true);

		// Dividers are sized last, from the content width once all children are in place, minus
		// eight spacing steps in total. A content width of 600 with a spacing of 10 gives 520.
		lineDivider1.width = _content.width - Defines.GUI_SPACING * 2 * 4;
		lineDivider2.width = _content.width - Defines.GUI_SPACING * 2 * 4;
		
		AddHeaderbackground();
	}

	/// <summary>
	/// Subscriptions are made here rather than in the constructor and are removed in
	/// HandleRemovedFromStage, so handlers run only while the dialog is on stage. The null checks
	/// cover buttons that were not created. Store events are subscribed only when their buttons
	/// exist.
	/// </summary>
	public override void HandleAddedToStage() {
		_buttonMusic.SignalRelease += HandleButtonRelease;
		_buttonSoundFx.SignalRelease += HandleButtonRelease;
		if (_buttonGiftReminders != null) {
			_buttonGiftReminders.SignalRelease += HandleButtonRelease;
		}
		if (_buttonDailyChallengeReminders != null) {
			_buttonDailyChallengeReminders.SignalRelease += HandleButtonRelease;
		}
		if (_buttonHaptic != null) {
			_buttonHaptic.SignalRelease += HandleButtonRelease;
		}
		_buttonPrevSplatterColor.SignalRelease += HandleButtonRelease;
		_buttonNextSplatterColor.SignalRelease += HandleButtonRelease;
		_buttonLanguage.SignalRelease += HandleButtonRelease;
		_buttonCredits.SignalRelease += HandleButtonRelease;
		_buttonFacebookJalneRen.SignalRelease += HandleButtonRelease;
		_buttonClose.SignalRelease += HandleButtonRelease;

		if (_buttonRemoveAds != null) {
			_buttonRemoveAds.SignalRelease += HandleButtonRelease;
			StoreManager.instance.BuyStateChanged += BuyStateChanged;
		}

		if (_buttonRestore != null) {
			_buttonRestore.SignalRelease += HandleButtonRelease;
			StoreManager.instance.RestoreStateChanged += RestoreStateChanged;
		}

		base.HandleAddedToStage();
	}

	/// <summary>
	/// Must mirror HandleAddedToStage exactly, so that no button handler or store subscription
	/// outlives the dialog.
	/// </summary>
	public override void HandleRemovedFromStage() {
		_buttonMusic.SignalRelease -= HandleButtonRelease;
		_buttonSoundFx.SignalRelease -= HandleButtonRelease;
		if (_buttonGiftReminders != null) {
			_buttonGiftReminders.SignalRelease -= HandleButtonRelease;
		}
		if (_buttonDailyChallengeReminders != null) {
			_buttonDailyChallengeReminders.SignalRelease -= HandleButtonRelease;
		}
		if (_buttonHaptic != null) {
			_buttonHaptic.SignalRelease -= HandleButtonRelease;
		}
		_buttonPrevSplatterColor.SignalRelease -= HandleButtonRelease;
		_buttonNextSplatterColor.SignalRelease -= HandleButtonRelease;
		_buttonLanguage.SignalRelease -= HandleButtonRelease;
		_buttonCredits.SignalRelease -= HandleButtonRelease;
		_buttonFacebookJalneRen.SignalRelease -= HandleButtonRelease;
		_buttonClose.SignalRelease -= HandleButtonRelease;

		if (_buttonRemoveAds != null) {
			_buttonRemoveAds.SignalRelease -= HandleButtonRelease;
			StoreManager.instance.BuyStateChanged -= BuyStateChanged;
		}

		if (_buttonRestore != null) {
			_buttonRestore.SignalRelease -= HandleButtonRelease;
			StoreManager.instance.RestoreStateChanged -= RestoreStateChanged;
		}

		base.HandleRemovedFromStage();
	}

	/// <summary>
	/// Dispatches on which button was released. Sub-dialogs are added as children of this dialog
	/// and remove themselves from it when they close.
	/// </summary>
	private void HandleButtonRelease(FButton button) {
		if (button == _buttonCredits) {
			DialogMmmFingers2 dialogCredits = new DialogCredits();
			dialogCredits.Show(DialogAnimations.SlideDown);
			dialogCredits.DialogClosed += delegate(Dialog dialog) {
				dialog.RemoveFromContainer();
			};
			AddChild(dialogCredits);
		} else if (button == _buttonLanguage) {
			// The language is captured before the picker opens, so the close callback can tell
			// whether it changed.
			string oldLanguage = Settings.instance.language;
			DialogMmmFingers2 dialogLanguage = new DialogLanguage();
			dialogLanguage.Show(DialogAnimations.SlideDown);
			dialogLanguage.DialogClosed += delegate(Dialog dialog) {
				dialog.RemoveFromContainer();
				if (!oldLanguage.Equals(Settings.instance.language)) {
					// close and signal to parent that language was changed and the menu should refresh itself with new language
					Hide(DialogAnimations.Instant);
					// Here button is the language button, so the parent receives LANGUAGE and can
					// rebuild itself with the new text. Unsubscribing the close button keeps a
					// later close press from hiding the dialog again.
					_lastPressedButtonData = button.data;
					if (_buttonClose != null) {
						_buttonClose.SignalRelease -= HandleButtonRelease;
					}
				}
			};
			AddChild(dialogLanguage);
		} else if (button == _buttonFacebookJalneRen) {
			MmmFingers2Main.instance.OpenFacebookPageJalneRen();
		} else if (button == _buttonMusic) {
			// Each toggle saves immediately. The Update method then both swaps the sprite and
			// applies the new value.
			Settings.instance.musicOn = !Settings.instance.musicOn;
			Settings.instance.Save();
			UpdateMusicButton();
		} else if (button == _buttonSoundFx) {
			Settings.instance.soundFxOn = !Settings.instance.soundFxOn;
			Settings.instance.Save();
			UpdateSoundFxButton();
		} else if (button == _buttonGiftReminders) {
			Settings.instance.giftRemindersOn = !Settings.instance.giftRemindersOn;
			Settings.instance.Save();
			UpdateGiftRemindersButton();
		} else if (button == _buttonDailyChallengeReminders) {
			Settings.instance.dailyChallangeRemindersOn = !Settings.instance.dailyChallangeRemindersOn;
			Settings.instance.Save();
			UpdateDailyChallengeRemindersButton();
		} else if (button == _buttonHaptic) {
			Settings.instance.hapticOn = !Settings.instance.hapticOn;
			Settings.instance.Save();
			UpdateHapticButton(true);
		} else if (button == _buttonNextSplatterColor) {
			// RXMath.Mod wraps the index around the six colours. 5 + 1 gives 0, and 0 - 1 gives 5
			// rather than -1. The count must match the cases in UpdateSplatterColor.
			Settings.instance.splatterColor = RXMath.Mod(Settings.instance.splatterColor + 1, SplatterColors.nrOfSplatterColors);
			Settings.instance.Save();
			UpdateSplatterColor();
		} else if (button == _buttonPrevSplatterColor) {
			Settings.instance.splatterColor = RXMath.Mod(Settings.instance.splatterColor - 1, SplatterColors.nrOfSplatterColors);
			Settings.instance.Save();
			UpdateSplatterColor();
		} else if (button == _buttonRemoveAds) {
			// A new progress indicator is created for each request. The store callbacks fade it
			// out and drop the reference.
			CreateProgressIndicator();
			ShowProgressIndicator();
			StoreManager.instance.BuyProduct("com.zalmevel.mmmfingers2.removeads");
		} else if (button == _buttonRestore) {
			CreateProgressIndicator();
			ShowProgressIndicator();
			StoreManager.instance.RestorePurchases();
		} else if (button == _buttonClose) {
			Hide(DialogAnimations.SlideUp);
			// The close button's data is passed to the parent. Unsubscribing afterwards stops a
			// repeated press during the slide-up from running this branch again.
			_lastPressedButtonData = button.data;
			if (_buttonClose != null) {
				_buttonClose.SignalRelease -= HandleButtonRelease;
			}
		}
	}

	/// <summary>
	/// Store callback for the purchase. Cancel and Error only remove the progress indicator and
	/// leave the dialog open. Done closes the dialog at once and reports REMOVEADS to the parent.
	/// </summary>
	private void BuyStateChanged() {
		switch (StoreManager.instance.storeBuyState) {
			case StoreBuyStates.None:
				break;
			case StoreBuyStates.Buying:
				break;
			case StoreBuyStates.Cancel:
				HideProgressIndicator();
				break;
			case StoreBuyStates.Done:
				HideProgressIndicator();
				// close and signal to parent that purchase was made
				Hide(DialogAnimations.Instant);
				_lastPressedButtonData = _buttonRemoveAds.data;
				if (_buttonClose != null) {
					_buttonClose.SignalRelease -= HandleButtonRelease;
				}
				break;
			case StoreBuyStates.Error:
				HideProgressIndicator();
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// A finished restore is reported the same way as a purchase, using the remove-ads button's
	/// data. That button is created together with the restore button, so it exists whenever this
	/// handler is subscribed.
	/// </summary>
	private void RestoreStateChanged() {
		switch (StoreManager.instance.storeRestoreState) {
			case StoreRestoreStates.None:
				break;
			case StoreRestoreStates.Restoring:
				break;
			case StoreRestoreStates.Done:
				HideProgressIndicator();
				// close and signal to parent that purchase was made
				Hide(DialogAnimations.Instant);
				_lastPressedButtonData = _buttonRemoveAds.data;
				if (_buttonClose != null) {
					_buttonClose.SignalRelease -= HandleButtonRelease;
				}
				break;
			case StoreRestoreStates.Error:
				HideProgressIndicator();
				break;
			default:
				break;
		}
	}
	
	private void UpdateMusicButton() {
		if (Settings.instance.musicOn) {
			_buttonMusic.sprite.element = Futile.atlasManager.GetElementWithName("Button_Music_On");
		} else {
			_buttonMusic.sprite.element = Futile.atlasManager.GetElementWithName("Button_Music_Off");
		}
		
		// Besides swapping the icon, this pushes the music setting to AudioController, so the call
		// from the constructor also applies the saved value.
		AudioController.EnableMusic(Settings.instance.musicOn);
	}

	private void UpdateSoundFxButton() {
		if (Settings.instance.soundFxOn) {
			_buttonSoundFx.sprite.element = Futile.atlasManager.GetElementWithName("Button_Sound_On");
		} else {
			_buttonSoundFx.sprite.element = Futile.atlasManager.GetElementWithName("Button_Sound_Off");
		}
		
		// Sound effects are switched on or off by setting the Sound FXs volume to 1 or 0.
		SoundPlayer.instance.SetVolume("Sound FXs", Settings.instance.soundFxOn ? 1 : 0);
	}

	private void UpdateGiftRemindersButton() {
		if (Settings.instance.giftRemindersOn) {
			_buttonGiftReminders.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
			// Turning a reminder on asks for notification permission; turning it off clears
			// pending notifications.
			FreeGiftManager.instance.AskForNotificationPermission();
		} else {
			_buttonGiftReminders.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
			FreeGiftManager.instance.ClearNotifications();
		}
	}

	private void UpdateDailyChallengeRemindersButton() {
		if (Settings.instance.dailyChallangeRemindersOn) {
			_buttonDailyChallengeReminders.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
			FreeGiftManager.instance.AskForNotificationPermission();
		} else {
			_buttonDailyChallengeReminders.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
			FreeGiftManager.instance.ClearNotifications();
		}
	}

	private void UpdateHapticButton(bool hapticAllowed) {
		if (Settings.instance.hapticOn) {
			_buttonHaptic.sprite.element = Futile.atlasManager.GetElementWithName("Button_Haptic_On");
		} else {
			_buttonHaptic.sprite.element = Futile.atlasManager.GetElementWithName("Button_Haptic_Off");
		}
	}
	
	private void UpdateSplatterColor() {
		// An index outside these cases leaves the label with its previous text.
		switch (Settings.instance.splatterColor) {
			case SplatterColors.Red:
				_labelSplatterColor.text = TextManager.GetInstance().GetText("RED");
				break;
			case SplatterColors.Green:
				_labelSplatterColor.text = TextManager.GetInstance().GetText("GREEN");
				break;
			case SplatterColors.Blue:
				_labelSplatterColor.text = TextManager.GetInstance().GetText("BLUE");
				break;
			case SplatterColors.Yellow:
				_labelSplatterColor.text = TextManager.GetInstance().GetText("YELLOW");
				break;
			case SplatterColors.Purple:
				_labelSplatterColor.text = TextManager.GetInstance().GetText("PURPLE");
				break;
			case SplatterColors.Rainbow:
				_labelSplatterColor.text = TextManager.GetInstance().GetText("RAINBOW");
				break;
		}
		// The label width changes with each colour name, so the row is laid out again every time.
		_splatterColorSpacer.UpdatePositions();
	}

	private void CreateProgressIndicator() {
		_progressIndicator = new ProgressIndicator();
		// The indicator is added to the stage transition container, not to this dialog.
		MmmFingers2Main.stageTransition.AddChild(_progressIndicator);
	}
	
	private void ShowProgressIndicator() {
		// Fades the indicator in to full alpha over 0.3 seconds.
		Go.to(_progressIndicator, 0.3f, new TweenConfig().floatProp("alpha", 1));
	}
	
	private void HideProgressIndicator() {
		// The tween removes the indicator from its container when the fade ends, so the field can
		// be cleared straight away.
		Go.to(_progressIndicator, 0.3f, new TweenConfig().floatProp("alpha", 0).removeWhenComplete());
		_progressIndicator = null;
	}
}
