using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the challenge sets (EASY, HARD, SPEED) with a button per challenge. A challenge can be
/// played when it is unlocked or the one before it in its set has been cleared; a cleared one
/// shows a check, every played one its best run as a percentage of its length. A locked one
/// shows its lock: a tap offers a rewarded ad that unlocks it (DialogUnlockChallenge). Picking a
/// playable challenge sets Core.activeChallenge and startGame and closes the dialog; PageGame
/// then starts it.
/// </summary>
public class DialogChallenges : DialogMmmFingers2
{
	private class ChallengeEntry
	{
		public ChallengeInfo info;
		public ChallengeInfo previous;
		public NMButton button;
		public NMLabel labelNumber;
		public NMLabel labelInfo;
		public FSprite iconLock;
		public FSprite iconCheck;
	}

	public bool startGame = false;

	private List<ChallengeEntry> _entries = new List<ChallengeEntry>();
	private List<NMLabel> _setLabels = new List<NMLabel>();

	private ChallengeInfo _challengeWaitingForAd;

	public DialogChallenges() : base("DialogChallenges")
	{
		StartContent();

		AddHeader(TextManager.GetInstance().GetText("CHALLENGES"), 220);

		AddDummy(1);

		foreach (ChallengeSet challengeSet in ChallengesData.instance.challengeSets)
		{
			FSpacer setSpacer = new FSpacer(FSpacerType.Vertical, false);
			setSpacer.spacing = Defines.GUI_SPACING;

			NMLabel setLabel = CreateLabel(string.Empty);
			setLabel.data = challengeSet.challengeSetId;
			_setLabels.Add(setLabel);
			setSpacer.AddChild(setLabel);

			FSpacer row = new FSpacer(FSpacerType.Horizontal, false);
			row.spacing = Defines.GUI_SPACING * 2.0f;

			ChallengeInfo previous = null;
			foreach (ChallengeInfo challengeInfo in challengeSet.challenges)
			{
				row.AddChild(CreateChallengeButton(challengeInfo, previous));
				previous = challengeInfo;
			}

			row.UpdatePositions();
			setSpacer.AddChild(row);
			setSpacer.UpdatePositions();
			_content.AddChild(setSpacer);
		}

		RefreshAll();

		EndContent(DialogModes.FixedSize);
		AddCornerCloseButton(true);
		AddHeaderbackground();

		_lastPressedButtonData = string.Empty;

		// Back from a challenge cleared for the first time: its check pops in, then the next
		// challenge of the set, which can now be played.
		if (Core.doClearedAnimation && Core.activeChallenge != null)
		{
			for (int i = 0; i < _entries.Count; i++)
			{
				if (_entries[i].info == Core.activeChallenge)
				{
					_entries[i].iconCheck.scale = 0.0f;
					Go.to(_entries[i].iconCheck, 0.4f, new TweenConfig().setDelay(0.6f).floatProp("scale", 1.0f).setEaseType(EaseType.BackOut));

					if (i + 1 < _entries.Count && _entries[i + 1].previous == Core.activeChallenge)
					{
						_entries[i + 1].button.scale = 0.0f;
						Go.to(_entries[i + 1].button, 0.4f, new TweenConfig().setDelay(1.0f).floatProp("scale", 1.0f).setEaseType(EaseType.BackOut));
						SoundPlayer.instance.PlaySoundDelayed("Unlock", 1.0f);
					}
				}
			}
			Core.doClearedAnimation = false;
		}
	}

	private NMButton CreateChallengeButton(ChallengeInfo challengeInfo, ChallengeInfo previous)
	{
		ChallengeEntry entry = new ChallengeEntry();
		entry.info = challengeInfo;
		entry.previous = previous;

		entry.button = NMButton.Create("Button_Challenge");
		float buttonHeight = entry.button.sprite.height;

		entry.labelNumber = new NMLabel(Defines.font, string.Empty + int.Parse(challengeInfo.challengeId), Defines.buttonFontSize);
		entry.labelNumber.color = Defines.buttonTextColor;
		entry.labelNumber.y = buttonHeight * 0.1f;
		entry.button.AddChild(entry.labelNumber);

		entry.iconLock = new FSprite("Lock");
		entry.iconLock.color = Defines.buttonTextColor;
		entry.iconLock.y = buttonHeight * 0.1f;
		entry.button.AddChild(entry.iconLock);

		entry.labelInfo = new NMLabel(Defines.font, string.Empty, Defines.textFontSizeSmall);
		entry.labelInfo.color = Defines.buttonTextColor;
		entry.labelInfo.y = -buttonHeight * 0.3f;
		entry.button.AddChild(entry.labelInfo);

		entry.iconCheck = new FSprite("Check");
		entry.iconCheck.x = entry.button.sprite.width * 0.4f;
		entry.iconCheck.y = buttonHeight * 0.4f;
		entry.button.AddChild(entry.iconCheck);

		entry.button.data = entry;
		_entries.Add(entry);

		return entry.button;
	}

	private bool IsPlayable(ChallengeEntry entry)
	{
		return entry.info.unlocked || (entry.previous != null && entry.previous.clearCount > 0);
	}

	private void RefreshEntry(ChallengeEntry entry)
	{
		bool playable = IsPlayable(entry);

		entry.labelNumber.isVisible = playable;
		entry.iconLock.isVisible = !playable;
		entry.iconCheck.isVisible = entry.info.clearCount > 0;

		if (!playable)
		{
			entry.labelInfo.text = string.Empty;
		}
		else if (entry.info.attemptCount > 0)
		{
			// The run is cleared at twice the challenge length, as on the score board's bar.
			int percentage = Mathf.Min(100, entry.info.bestScore * 100 / Mathf.Max(1, entry.info.length * 2));
			if (entry.info.clearCount > 0)
			{
				percentage = 100;
			}
			entry.labelInfo.text = percentage + "%";
		}
		else
		{
			entry.labelInfo.text = "-";
		}

		Effects.ScaleToFitWidth(entry.labelInfo, entry.button.sprite.width * 0.8f);
	}

	private void RefreshAll()
	{
		foreach (ChallengeEntry entry in _entries)
		{
			RefreshEntry(entry);
		}

		foreach (NMLabel setLabel in _setLabels)
		{
			string setId = (string)setLabel.data;
			setLabel.text = string.Format("{0} {1}/{2}", TextManager.GetInstance().GetText(setId), ChallengesData.instance.GetChallengesClearedCount(setId), ChallengesData.instance.GetChallengeSetCount(setId));
		}
	}

	public override void HandleAddedToStage()
	{
		_buttonClose.SignalRelease += HandleButtonRelease;
		foreach (ChallengeEntry entry in _entries)
		{
			entry.button.SignalRelease += HandleChallengeRelease;
		}

		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage()
	{
		UnhookButtons();

		base.HandleRemovedFromStage();
	}

	private void HandleButtonRelease(FButton button)
	{
		if (button == _buttonClose)
		{
			Hide(DialogAnimations.SlideUp);
			_lastPressedButtonData = button.data;

			// Unhooked right away so a second tap during the hide animation does nothing.
			UnhookButtons();
		}
	}

	private void UnhookButtons()
	{
		_buttonClose.SignalRelease -= HandleButtonRelease;
		foreach (ChallengeEntry entry in _entries)
		{
			entry.button.SignalRelease -= HandleChallengeRelease;
		}
	}

	private void HandleChallengeRelease(FButton button)
	{
		ChallengeEntry entry = button.data as ChallengeEntry;

		if (IsPlayable(entry))
		{
			Core.activeChallenge = entry.info;
			startGame = true;
			_lastPressedButtonData = "Play";

			Hide(DialogAnimations.SlideUp);
			UnhookButtons();
		}
		else if (AdsManager.instance.UnlockChallengeAdAvailable())
		{
			ChallengeInfo challengeInfo = entry.info;

			Dialog dialogUnlock = new DialogUnlockChallenge();
			dialogUnlock.Show(DialogAnimations.SlideDown);
			dialogUnlock.DialogClosed += delegate(Dialog dialog)
			{
				dialog.RemoveFromContainer();

				if ("Watch".Equals(dialog.lastPressedButtonData))
				{
					// PageGame hands the ad's success to AdSucces while this dialog is open.
					_challengeWaitingForAd = challengeInfo;
					if (!AdsManager.instance.ShowIncentivizedAd())
					{
						_challengeWaitingForAd = null;
						MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("TWEET_FAILED_HEADER"), string.Empty, "Cancel", 1f, 3f);
					}
				}
			};
			AddChild(dialogUnlock);
		}
		else
		{
			MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("TWEET_FAILED_HEADER"), string.Empty, "Cancel", 1f, 3f);
		}
	}

	private void UnlockChallenge(ChallengeInfo challengeInfo)
	{
		challengeInfo.unlocked = true;
		ChallengesData.instance.Save();

		SoundPlayer.instance.PlaySound("Unlock");

		RefreshAll();
	}

	/// <summary>
	/// The rewarded ad was watched: unlocks the challenge it was watched for.
	/// </summary>
	public void AdSucces()
	{
		AdsManager.instance.FetchIncentivizedAd();

		if (_challengeWaitingForAd != null)
		{
			UnlockChallenge(_challengeWaitingForAd);
			_challengeWaitingForAd = null;
		}
	}
}
