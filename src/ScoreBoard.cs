/*
 * Keeps a lazily created singleton board that shows the running score, or a progress bar with a
 * hand and a record marker, and slides it between four resting heights that match
 * ScoreBoardStates. ShowGame, ShowGameOver, PrepSharing, StopSharing and Hide only set a move
 * target, a delay and a state. Update then runs the eased move, refreshes the score text from
 * Stats, bumps it on change, keeps the board on the Monster jaw offset while it rests in Game_Over
 * or Sharing, and pulses the record label after a record. ShowGame drops the record label, so the
 * SetRecordLabel methods recreate it when needed.
 */
using UnityEngine;

public enum ScoreBoardStates
{
	Hidden,
	Game,
	Game_Over,
	Sharing
}

public class ScoreBoard : FSpacer
{
	public delegate void ScoreBoardEventHandler();

	/// <summary>
	/// This is the divisor for the hand's fill ratio. It defaults to 100 and is replaced by
	/// SetModeToBar or the setter.
	/// </summary>
	private float _maxScore = 100f;

	private static ScoreBoard _instance;

	public ScoreBoardStates scoreBoardState;

	private FSliceSprite _background;

	private FLabel _scoreLabel;

	private FSpacer _recordLabelContainer;

	private NMLabel _recordLabel;

	/// <summary>
	/// This holds the scale left by FitRecordLabel and is the base that the pulse in Update swings
	/// around.
	/// </summary>
	private float _recordLabelScale;

	private FButtonScale _buttonShare;

	private FSliceSprite _bar;

	private FSprite _recordMarker;

	private FSprite _hand;

	private float _handVelocity;

	private int _displayedScore;

	private float _hiddenY;

	private float _gameY;

	private float _gameOverY;

	private float _sharingY;

	private bool _bumpingScore;

	private float _bumpProgress;

	private bool _colorshiftRecordLabel;

	private float _colorShiftProgress;

	/// <summary>
	/// A move goes from _moveStartY to _moveEndY once _moveDelay has counted down, with
	/// _moveProgress running from 0 to 1.
	/// </summary>
	private bool _moving;

	private float _moveDelay;

	private float _moveProgress;

	private float _moveStartY;

	private float _moveEndY;

	private Medal _medal;

	public event ScoreBoardEventHandler SharePressed;

	public float gameY
	{
		get
		{
			return _gameY;
		}
	}

	public float gameOverY
	{
		get
		{
			return _gameOverY;
		}
	}

	public float scoreHeight
	{
		get
		{
			return _scoreLabel.textRect.height;
		}
	}

	public float maxScore
	{
		get
		{
			return _maxScore;
		}
		set
		{
			_maxScore = value;
		}
	}

	public static ScoreBoard instance
	{
		get
		{
			// The constructor reads DiamondBar.instance and Monster.instance, so both must be
			// usable at first access.
			if (_instance == null)
			{
				_instance = new ScoreBoard();
			}
			return _instance;
		}
	}

	private ScoreBoard() : base(FSpacerType.Vertical)
	{
		spacing = -5f;
		marginBottom = Defines.GUI_SPACING;
		_scoreLabel = new FLabel("Font_Score", "0");
		_scoreLabel.color = Defines.textColor;
		AddChild(_scoreLabel);
		_displayedScore = 0;
		_recordLabelContainer = new FSpacer(FSpacerType.Horizontal);
		AddChild(_recordLabelContainer);
		_recordLabel = new NMLabel(Defines.font, string.Empty, Defines.textFontSize);
		_recordLabel.color = Defines.textColor;
		_recordLabelContainer.AddChild(_recordLabel);
		_recordLabelContainer.UpdatePositions();
		// The spacer is laid out before the background is built so that width and height reflect
		// the score and record labels.
		UpdatePositions();
		_background = new FSliceSprite("Bar", width + Defines.GUI_SPACING, height, 10f, 10f, 10f, 10f);
		// The background starts fully transparent. ShowGameOver fades it to 0.2, and Update
		// detaches it once a move into Game finishes.
		_background.alpha = 0f;
		_background.width = 230f;
		_background.height = height;
		AddStaticChild(_background);
		_background.MoveToBack();
		FAtlasElement barElement = Futile.atlasManager.GetElementWithName("Progress_Bar");
		// The bar is half the screen wide and as tall as the atlas element's source, with 20-unit
		// slice insets on its left and right.
		_bar = new FSliceSprite("Progress_Bar", Futile.screen.width * .5f, barElement.sourceSize.y, 0f, 20f, 0f, 20f);
		_bar.color = Defines.textColor;
		_bar.y = 20f;
		AddStaticChild(_bar);
		_recordMarker = new FSprite("Blank");
		_recordMarker.color = Defines.textColor;
		_recordMarker.width = 4f;
		// The marker stays collapsed until SetModeToBar grows it to the bar's height.
		_recordMarker.height = 0f;
		_recordMarker.y = _bar.y;
		AddStaticChild(_recordMarker);
		_hand = new FSprite("Hand_Small");
		_hand.y = 8f;
		AddStaticChild(_hand);
		// Resting heights: for example, with halfHeight 480 and height 100, the hidden position is
		// 480 + 50 + 30 = 560, just above the top edge. Game over sits below the DiamondBar and
		// sharing sits below the Monster logo.
		_hiddenY = Futile.screen.halfHeight + height * .5f + 30f;
		_gameY = Futile.screen.halfHeight - height * .5f - Defines.GUI_SPACING * 4f;
		_gameOverY = DiamondBar.instance.y - DiamondBar.instance.height * .5f - Defines.GUI_SPACING * 1f - height * .5f;
		_sharingY = Monster.instance.logoBottomY - height * .5f - Defines.GUI_SPACING;
		y = _hiddenY;
		_recordLabel.alpha = 0f;
		scoreBoardState = ScoreBoardStates.Hidden;
		// The share button exists only when social features are available, and each later use
		// checks it for null.
		if (SocialManager.instance.areSocialFeaturesAvailable)
		{
			_buttonShare = new FButtonScale("Button_Share", 10f);
			_buttonShare.SetColors(Defines.textColor, Defines.headerTextColor);
			_buttonShare.x = -_background.width * .5f + _buttonShare.sprite.width * .5f + Defines.GUI_SPACING * 5f;
			_buttonShare.y = _scoreLabel.y;
			// It starts at scale 0. ShowGameOver in Normal mode grows it to 1 after a one-second
			// delay.
			_buttonShare.scale = 0f;
			_buttonShare.alpha = 0.25f;
			AddStaticChild(_buttonShare);
			_buttonShare.SignalRelease += delegate
			{
				if (SharePressed != null)
				{
					SharePressed();
				}
			};
		}
		ListenForUpdate(Update);
	}

	public void ShowGame()
	{
		_background.alpha = 0f;
		// The label fades out and is removed when the tween completes. The field is nulled so that
		// the next SetRecordLabel call builds a fresh label.
		if (_recordLabel != null)
		{
			_recordLabel.alpha = 1f;
			Go.to(_recordLabel, 0.3f, new TweenConfig().floatProp("alpha", 0f).setEaseType(EaseType.Linear).removeWhenComplete());
			_recordLabel = null;
		}
		_colorshiftRecordLabel = false;
		if (_medal != null)
		{
			Go.to(_medal, 0.3f, new TweenConfig().floatProp("scale", 0f).setEaseType(EaseType.BackIn).removeWhenComplete());
			_medal = null;
		}
		if (_buttonShare != null)
		{
			Go.to(_buttonShare, 0.3f, new TweenConfig().floatProp("scale", 0f));
		}
		// _moveDelay is not touched here, so any delay still counting down from an earlier call
		// also holds this move back.
		_moving = true;
		_moveProgress = 0f;
		_moveStartY = y;
		_moveEndY = _gameY;
		scoreBoardState = ScoreBoardStates.Game;
	}

	private void FitRecordLabel()
	{
		_recordLabelContainer.UpdatePositions();
		// The container shrinks to fit the background width minus two spacings, and the resulting
		// scale becomes the pulse base.
		Effects.ScaleToFitWidth(_recordLabelContainer, _background.width - Defines.GUI_SPACING * 2f);
		_recordLabelScale = _recordLabelContainer.scale;
	}

	private void SetRecordLabelNormal()
	{
		if (_recordLabel == null)
		{
			_recordLabel = new NMLabel(Defines.font, string.Empty, Defines.textFontSize);
			_recordLabel.color = Defines.textColor;
			_recordLabelContainer.AddChild(_recordLabel);
		}
		_recordLabelContainer.scale = 1f;
		// Checks run in order all-time, then daily, then session. Each needs a previous record
		// above 0. For example, with a last score of 900, an all-time previous of 0 and a daily
		// previous of 500, the first check fails and DAILY_RECORD is shown.
		if (Stats.instance.scoreLast > Stats.instance.scoreRecordPrevious && Stats.instance.scoreRecordPrevious > 0)
		{
			_recordLabel.text = string.Format(TextManager.GetInstance().GetText("NEW_RECORD"));
			_colorshiftRecordLabel = true;
		}
		else if (Stats.instance.scoreLast > Stats.instance.scoreDailyRecordPrevious && Stats.instance.scoreDailyRecordPrevious > 0)
		{
			_recordLabel.text = string.Format(TextManager.GetInstance().GetText("DAILY_RECORD"));
			_colorshiftRecordLabel = true;
		}
		else if (Stats.instance.scoreLast > Stats.instance.scoreSessionRecordPrevious && Stats.instance.scoreSessionRecordPrevious > 0)
		{
			_recordLabel.text = string.Format(TextManager.GetInstance().GetText("SESSION_RECORD"));
			_colorshiftRecordLabel = true;
		}
		else
		{
			_recordLabel.text = string.Format(TextManager.GetInstance().GetText("BEST_SCORE"), Stats.instance.scoreRecord.ToString("#,##0"));
			_colorshiftRecordLabel = false;
		}
		FitRecordLabel();
	}

	private void SetRecordLabelDaily()
	{
		if (_recordLabel == null)
		{
			_recordLabel = new NMLabel(Defines.font, string.Empty, Defines.textFontSize);
			_recordLabel.color = Defines.textColor;
			_recordLabelContainer.AddChild(_recordLabel);
		}
		_recordLabelContainer.scale = 1f;
		_colorshiftRecordLabel = false;
		_recordLabel.text = TextManager.GetInstance().GetText("CHALLENGE_RESULT");
		FitRecordLabel();
	}

	private void SetRecordLabelChallenge()
	{
		if (_recordLabel == null)
		{
			_recordLabel = new NMLabel(Defines.font, string.Empty, Defines.textFontSize);
			_recordLabel.color = Defines.textColor;
			_recordLabelContainer.AddChild(_recordLabel);
		}
		_recordLabelContainer.scale = 1f;
		_colorshiftRecordLabel = false;
		if (Core.activeChallenge.clearCount > 0)
		{
			_recordLabel.text = TextManager.GetInstance().GetText("CHALLENGE_CLEARED");
		}
		else
		{
			_recordLabel.text = TextManager.GetInstance().GetText("CHALLENGE_TRY_AGAIN");
		}
		FitRecordLabel();
	}

	/// <summary>
	/// The label text is chosen per mode. The background then fades to 0.2 after the delay, the
	/// label fades in 0.25 later, and the board moves to _gameOverY once the delay has passed.
	/// </summary>
	public void ShowGameOver(GameModes mode, float delay)
	{
		switch (mode)
		{
		case GameModes.Normal:
			SetRecordLabelNormal();
			if (_buttonShare != null)
			{
				Go.to(_buttonShare, 0.3f, new TweenConfig().setDelay(1f).floatProp("scale", 1f));
			}
			break;
		case GameModes.Daily:
			SetRecordLabelDaily();
			break;
		case GameModes.Challenge:
			SetRecordLabelChallenge();
			break;
		}
		// The background is re-added because Update detached it when the previous move into Game
		// finished.
		AddStaticChild(_background);
		_background.MoveToBack();
		Go.to(_background, 0.5f, new TweenConfig().setDelay(delay).floatProp("alpha", 0.2f).setEaseType(EaseType.Linear));
		_recordLabel.alpha = 0f;
		Go.to(_recordLabel, 0.3f, new TweenConfig().setDelay(delay + 0.25f).floatProp("alpha", 1f).setEaseType(EaseType.Linear));
		_moving = true;
		_moveDelay = delay;
		_moveProgress = 0f;
		_moveStartY = y;
		_moveEndY = _gameOverY;
		scoreBoardState = ScoreBoardStates.Game_Over;
	}

	public void SetModeToScore()
	{
		_scoreLabel.isVisible = true;
		_bar.isVisible = false;
		_hand.isVisible = false;
		_recordMarker.isVisible = false;
	}

	public void SetModeToBar(float maxScore, float currentRecord)
	{
		_maxScore = maxScore;
		_scoreLabel.isVisible = false;
		_bar.isVisible = true;
		_hand.isVisible = true;
		_recordMarker.isVisible = true;
		// With no record, or a record at or above maxScore, the marker collapses to height 0 and
		// its x is left unchanged.
		if (currentRecord <= 0f || currentRecord >= maxScore)
		{
			Go.to(_recordMarker, 0.3f, new TweenConfig().floatProp("height", 0f));
			return;
		}
		float ratio = currentRecord / _maxScore;
		ratio = Mathf.Clamp01(ratio);
		// The bar spans -width/2 to width/2 with a 3-unit inset at each end, plus a 4-unit shift.
		// For example, a width of 320 and a ratio of 0.5 give -160 + 3 + 157 + 4 = 4.
		float markerX = -_bar.width * .5f + 3f + (_bar.width - 6f) * ratio + 4f;
		// A marker that is already full height slides to the new x. A collapsed or growing marker
		// jumps there and then grows.
		if (_recordMarker.height >= _bar.height)
		{
			Go.to(_recordMarker, 0.3f, new TweenConfig().floatProp("x", markerX).setEaseType(EaseType.SineInOut));
		}
		else
		{
			_recordMarker.x = markerX;
		}
		Go.to(_recordMarker, 0.3f, new TweenConfig().floatProp("height", _bar.height));
	}

	public void PrepSharing()
	{
		_moving = true;
		_moveDelay = 0f;
		_moveProgress = 0f;
		_moveStartY = y;
		_moveEndY = _sharingY;
		if (_buttonShare != null)
		{
			Go.to(_buttonShare, 0.3f, new TweenConfig().floatProp("scale", 0f));
		}
		scoreBoardState = ScoreBoardStates.Sharing;
	}

	public void StopSharing()
	{
		_moving = true;
		_moveDelay = 0f;
		_moveProgress = 0f;
		_moveStartY = y;
		_moveEndY = _gameOverY;
		if (_buttonShare != null)
		{
			Go.to(_buttonShare, 0.3f, new TweenConfig().floatProp("scale", 1f));
		}
		scoreBoardState = ScoreBoardStates.Game_Over;
	}

	public void Hide()
	{
		_moving = true;
		_moveDelay = 0f;
		_moveProgress = 0f;
		_moveStartY = y;
		_moveEndY = _hiddenY;
		scoreBoardState = ScoreBoardStates.Hidden;
	}

	public void AddMedal()
	{
		// A negative rank means no medal is earned, and _medal stays null.
		int rank = Stats.instance.DetermineRankFromScore(Stats.instance.scoreLast);
		if (rank >= 0)
		{
			_medal = new Medal(rank, Rank_States.Complete, true);
			_medal.x = _background.width * .5f - _medal.width * .5f;
			_medal.y = _scoreLabel.y + 4f;
			_medal.AddBanner(Stats.instance.medalsCollected[rank], Stats.instance.DetermineRankState(rank), false);
			_medal.ShowBanner();
			_medal.Sparkle();
			AddStaticChild(_medal);
			_medal.Show(1.8f);
			_medal.MoveToFront();
			// When half the record label's width reaches past the medal's left side (40% of the
			// medal's width from its center), the banner hides after 2 seconds.
			if (_recordLabelContainer.width * .5f > _medal.x - _medal.width * .4f)
			{
				_medal.HideBanner(2f);
			}
		}
	}

	public bool HasMedal()
	{
		return _medal != null;
	}

	public void Update()
	{
		// The score is polled from Stats every frame. A bump starts only for scores above 1 and is
		// not restarted while one is running.
		if (Stats.instance.scoreGame != _displayedScore)
		{
			_displayedScore = Stats.instance.scoreGame;
			_scoreLabel.text = _displayedScore.ToString("#,##0");
			if (!_bumpingScore && _displayedScore > 1)
			{
				_bumpingScore = true;
				_bumpProgress = 0f;
			}
		}
		float ratio = _displayedScore / _maxScore;
		ratio = Mathf.Clamp01(ratio);
		float handX = -_bar.width * .5f + 3f + (_bar.width - 6f) * ratio + 4f;
		// The hand moves backwards quickly (smooth time 0.05, max speed 500) and forwards more
		// slowly (0.1, 50).
		if (_hand.x > handX)
		{
			_hand.x = Mathf.SmoothDamp(_hand.x, handX, ref _handVelocity, 0.05f, 500f);
		}
		else
		{
			_hand.x = Mathf.SmoothDamp(_hand.x, handX, ref _handVelocity, 0.1f, 50f);
		}
		if (_moving)
		{
			if (_moveDelay > 0f)
			{
				_moveDelay -= Core.time;
			}
			else
			{
				// At twice Core.time, a move takes 0.5 time units once the delay has ended, with
				// in-out-back easing.
				_moveProgress += Core.time * 2f;
				y = NMMath.Lerp_clamp_ease(_moveStartY, _moveEndY, _moveProgress, EaseMethods.easeMethodInOutBack);
				if (_moveProgress >= 1f)
				{
					_moving = false;
					if (scoreBoardState == ScoreBoardStates.Game)
					{
						// Only a move into Game detaches the background. ShowGameOver adds it
						// back.
						_background.RemoveFromContainer();
					}
				}
			}
		}
		// While resting in these states, y is reset every frame to follow the Monster jaw offset.
		if (!_moving && scoreBoardState == ScoreBoardStates.Game_Over)
		{
			y = _gameOverY + Monster.instance.jawsOffset;
		}
		if (!_moving && scoreBoardState == ScoreBoardStates.Sharing)
		{
			y = _sharingY + Monster.instance.jawsOffset;
		}
		if (_bumpingScore)
		{
			_bumpProgress += Core.time * 7.5f;
			// sin(p·π) rises from 0 to 1 and back over p from 0 to 1, so the scale peaks at 1.25.
			// At 7.5 per time unit, a bump lasts about 0.133 time units.
			_scoreLabel.scale = 1f + Mathf.Sin(_bumpProgress * Mathf.PI) * 0.25f;
			if (_bumpProgress >= 1f)
			{
				_scoreLabel.scale = 1f;
				_bumpingScore = false;
				_bumpProgress = 0f;
			}
		}
		if (_colorshiftRecordLabel)
		{
			_colorShiftProgress += Core.time * 5f;
			// Color.Lerp clamps t to 0..1, so during the negative half of the sine the label stays
			// at textColor. The scale swings ±2.5% around the fitted scale.
			_recordLabel.color = Color.Lerp(Defines.textColor, Defines.TEXT_GAME_OVER_HIGHLIGHT_COLOR, Mathf.Sin(_colorShiftProgress));
			_recordLabelContainer.scale = _recordLabelScale + Mathf.Sin(_colorShiftProgress) * _recordLabelScale * 0.025f;
		}
	}
}
