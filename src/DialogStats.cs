/*
 * Builds a statistics dialog showing one medal per rank, a recent-scores graph, a list of label
 * and value rows, and, when available, a share button. The constructor lays everything out once,
 * and AddLineToSpacer builds each row. StartListening and StopListening attach and detach the
 * button handlers as a group; this also mutes the dialog while the achievements dialog is open
 * over it. Sharing fades the info and close buttons out, and HandleUpdate polls SocialManager
 * until it is idle again, then fades them back in.
 */
using System;
using Random = System.Random;
using UnityEngine;

public class DialogStats : DialogMmmFingers2 {
	private FButtonScale _buttonInfo;
	private NMButton _buttonShare;
	/// <summary>
	/// True from StartSharing until HandleUpdate sees SocialManager return to Idle.
	/// </summary>
	private bool _sharing;
	
	public DialogStats() : base("DialogStats") {
		StartContent();
		AddHeader(TextManager.GetInstance().GetText("STATS"), 250);
		AddDummy(1);

		// Width available for the medals, the graph and the rows: the screen width minus sixteen
		// spacing steps.
		float totalWidth = Futile.screen.width - Defines.GUI_SPACING * 16;
		
		FSpacer spacerMedals = new FSpacer(FSpacerType.Horizontal);
		spacerMedals.spacing = Defines.GUI_SPACING;
		spacerMedals.autoUpdate = false;
		bool anyMedalsAvailable = false;
		for (int i = 0; i < Ranks.NrOfRanks; i++) {
			int rankState = Stats.instance.DetermineRankState(i);
			Medal medal = new Medal(i, rankState);
			int medalsCollected = Stats.instance.medalsCollected[i];
			// Only ranks with at least one collected medal get a banner. Any banner also adds the
			// extra gap below the medal row.
			if (medalsCollected > 0) {
				medal.AddBanner(medalsCollected, rankState);
				anyMedalsAvailable = true;
			}
			
			// A medal sparkles once its count reaches the value stored for the Cleared state.
			if (medalsCollected >= Medal.rankStatesValues[Rank_States.Cleared]) {
				medal.Sparkle();
			}
			spacerMedals.AddChild(medal);
		}
		spacerMedals.UpdatePositions();
		// The medal row is laid out at its natural size, then scaled to fit the available width.
		Effects.ScaleToFitWidth(spacerMedals, totalWidth);
		_content.AddChild(spacerMedals);

		if (anyMedalsAvailable) {
			// Little dummy for banners
			FSprite dummy = new FSprite("Blank");
			dummy.alpha = 0;
			// Invisible filler a quarter of the banner sprite's height, giving space for banners
			// that hang below the medals.
			dummy.height = Futile.atlasManager.GetElementWithName("Medal_Banner").sourceRect.height * 0.25f;
			_content.AddChild(dummy);
		}

		float chartWidth = totalWidth;
		FSpacer spacerChart = new FSpacer(FSpacerType.Vertical);
		spacerChart.marginTop = Defines.GUI_SPACING;
		spacerChart.marginBottom = Defines.GUI_SPACING;
		spacerChart.spacing = Defines.GUI_SPACING;

		NMLabel labelRecentScores = new NMLabel(Defines.font, TextManager.GetInstance().GetText("STATS_RECENT_SCORES"), Defines.textFontSize);
		labelRecentScores.color = Defines.textColor;
		spacerChart.AddChild(labelRecentScores);
		
		ScoresGraph scoreGraph = new ScoresGraph(chartWidth, 75);
		
		spacerChart.AddChild(scoreGraph);

		spacerChart.UpdatePositions();
		
		_content.AddChild(spacerChart);

		FSpacer spacerStats = new FSpacer(FSpacerType.Vertical);
		spacerStats.spacing = Defines.statsSpacing;

		// Info button for achievement almanach
		_buttonInfo = new FButtonScale("Button_Info", 10);
		_buttonInfo.SetColors(Defines.textColor, Defines.textHighlightColor);

		// Completion is shown with one decimal; the other figures use thousands separators.
		AddLineToSpacer(spacerStats, TextManager.GetInstance().GetText("STATS_GAME_COMPLETION"),
			LocalAchievements.instance.CalcCompletion().ToString("N1") + "%", chartWidth, _buttonInfo);
		AddLineToSpacer(spacerStats, TextManager.GetInstance().GetText("STATS_BEST_SCORE"),
		                Stats.instance.scoreRecord.ToString("#,##0"), chartWidth);
		AddLineToSpacer(spacerStats, TextManager.GetInstance().GetText("STATS_TODAYS_BEST"),
		                Stats.instance.scoreDailyRecord.ToString("#,##0"), chartWidth);
		AddLineToSpacer(spacerStats, TextManager.GetInstance().GetText("STATS_SESSION_BEST"),
		                Stats.instance.scoreSessionRecord.ToString("#,##0"), chartWidth);
		// The average is cast to int first, which truncates it, so 1234.9 shows as 1,234.
		AddLineToSpacer(spacerStats, TextManager.GetInstance().GetText("STATS_AVERAGE_SCORE"),
		                ((int)Stats.instance.scoreAverage).ToString("#,##0"), chartWidth);
		AddLineToSpacer(spacerStats, TextManager.GetInstance().GetText("STATS_TOTAL_SCORE"),
		                Stats.instance.scoreTotal.ToString("#,##0"), chartWidth);
		AddLineToSpacer(spacerStats, TextManager.GetInstance().GetText("STATS_GAMES_PLAYED"),
		                Stats.instance.gamesPlayed.ToString("#,##0"), chartWidth);

		spacerStats.UpdatePositions();
		_content.AddChild(spacerStats);

		// The share button exists only when social features are available, and every later use of
		// it is null-checked.
		if (SocialManager.instance.areSocialFeaturesAvailable) {
			_buttonShare = NMButton.CreateWithLabel("Button", Defines.font, Defines.buttonFontSize, Defines.buttonTextColor, TextManager.GetInstance().GetText("SHARE"), Defines.buttonTextOffset);
			_content.AddChild(_buttonShare);
		}

		EndContent(DialogModes.FixedSize);
		
		AddCornerCloseButton(true);
		
		AddHeaderbackground();
	}

	/// <summary>
	/// Builds a row with the left label, an invisible filler and the right label, and returns the
	/// value label. The filler pads the row to lineWidth: with a lineWidth of 400 and labels 150
	/// and 100 wide, the filler is 150.
	/// </summary>
	private NMLabel AddLineToSpacer(FSpacer spacer, string left, string right, float lineWidth, FButtonScale button = null) {
		NMLabel label1 = new NMLabel(Defines.font, left, Defines.textFontSizeSmall);
		label1.color = Defines.textColor;
		NMLabel label2 = new NMLabel(Defines.font, right, Defines.textFontSizeSmall);
		label2.color = Defines.textColor;

		FSpacer spacerLine = new FSpacer(FSpacerType.Vertical);
		spacerLine = new FSpacer(FSpacerType.Horizontal);
		spacerLine.AddChild(label1);
		if (label1.width + label2.width < lineWidth) {
			FSprite dummy = new FSprite("Blank");
			dummy.width = lineWidth - label1.width - label2.width;
			dummy.alpha = 0;
			spacerLine.AddChild(dummy);
		}
		spacerLine.AddChild(label2);
		spacerLine.UpdatePositions();

		// If the two labels alone exceed the width, the row is scaled to fit and its height is set
		// back to the unscaled value.
		if (spacerLine.width > lineWidth) {
			float height = spacerLine.height;
			Effects.ScaleToFitWidth(spacerLine, lineWidth);
			spacerLine.height = height;
		}

		spacer.AddChild(spacerLine);


		if (button != null) {
			// The optional button is placed just right of the left label, 4 units past its edge
			// when anchors are centred. It is added only after UpdatePositions has placed the
			// labels.
			button.x = label1.x + label1.width * 0.5f + button.sprite.width * 0.5f + 4;
			button.y = label1.y;
			spacerLine.AddStaticChild(button);
		}

		return label2;
	}
	
	/// <summary>
	/// Handlers are active only while the dialog is on stage.
	/// </summary>
	public override void HandleAddedToStage() {
		StartListening();
		
		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage() {
		StopListening();
		base.HandleRemovedFromStage();
	}
	
	private void StartListening() {
		if (_buttonShare != null) {
			_buttonShare.SignalRelease += HandleButtonRelease;
		}
		
		_buttonClose.SignalRelease += HandleButtonRelease;
		_buttonInfo.SignalRelease += HandleButtonRelease;
	}

	private void StopListening() {
		if (_buttonShare != null) {
			_buttonShare.SignalRelease -= HandleButtonRelease;
		}
		
		_buttonClose.SignalRelease -= HandleButtonRelease;
		_buttonInfo.SignalRelease -= HandleButtonRelease;
	}	

	private void StartSharing() {
		string sharingText = TextManager.GetInstance().GetText("SHARE_TEXT_STATS");

		_sharing = true;
		Go.to(_buttonInfo, 0.2f, new TweenConfig().floatProp("alpha", 0));
		Go.to(_buttonClose, 0.2f, new TweenConfig().floatProp("alpha", 0));
		// The skip flag is set on Stats before the text is handed to SocialManager.
		Stats.instance.skipNextSessionReset = true;
		SocialManager.instance.Share(sharingText);
	}
	
	private void HandleButtonRelease(FButton button) {
		if (button == _buttonClose) {
			Hide (DialogAnimations.SlideUp);
			_lastPressedButtonData = button.data;
			if (_buttonClose != null) {
				_buttonClose.SignalRelease -= HandleButtonRelease;
			}
		} else if (button == _buttonInfo) {
			// This dialog stops listening while the achievements dialog is open and resumes when
			// that dialog closes, so its own buttons do not respond underneath.
			StopListening();
			DialogMmmFingers2 dialogAchievments = new DialogAchievements();
			dialogAchievments.Show(DialogAnimations.SlideLeft);
			dialogAchievments.DialogClosed += delegate(Dialog dialog) {
				StartListening();
				dialog.RemoveFromContainer();
			};
			AddChild(dialogAchievments);
		} else if (button == _buttonShare) {
			// After a login this branch does not share; sharing starts on a later press, once the
			// user is logged in.
			if (SocialManager.instance.IsLoggedIn()) {
				// User is logged in, post to his account
				StartSharing();
			} else {
				// User is not logged in, login first, then try to post
				SocialManager.instance.LogIn();
			}
		}
	}

	public override void HandleUpdate() {
		if (_sharing) {
			// SocialManager is advanced from here only while sharing. Once it reports Idle, the
			// hidden buttons fade back in over 0.2 seconds.
			SocialManager.instance.Update(Core.time);
			if (SocialManager.instance.state == SocialManagerStates.Idle) {
				// Back to normal state, show button again
				_sharing = false;
				Go.to (_buttonInfo, 0.2f, new TweenConfig().floatProp("alpha", 1));
				Go.to (_buttonClose, 0.2f, new TweenConfig().floatProp("alpha", 1));
			}
		}
		
		base.HandleUpdate();
	}
}
