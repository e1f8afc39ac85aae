using System;
using System.Collections.Generic;
using UnityEngine;

public enum GameStates
{
	Idle,
	Playing,
	Game_Over
}

public enum GameModes
{
	Normal,
	Daily,
	Challenge
}

public class Game : FContainer
{
	private GameStates _state;
	private bool _gameOverByHit;
	private bool _cleared;
	private float _progress;
	private FContainer _splatterLayer;
	private FContainer _remoteScoreMarkerLayer;
	private FContainer _dotLayer;
	private FContainer _shadowLayer;
	private FContainer _pathLayer;
	private FContainer _enemyLayer;
	private FContainer _scoreMarkerLayer;
	private FContainer _particleLayer;
	private FContainer _demoHandLayer;
	private ParticleSystems _particleSystem;
	private float _baseY;
	private GameModes _mode;
	private DemoHand _demoHand;
	private Player _player;
	private Trail _trail;
	private FSprite _upper;
	private FSprite _lower;
	private int _levelNr;
	private float _nextLevelStartsAt;
	private float _createGizmosUntil;
	private float _contraptionSpacing;
	private int _contraptionsCreated;
	private float _speedStart;
	private float _speedEnd;
	private float _speedBoost;
	private float _speedTurbo;
	private float _speedModifier;
	private float _speedModifierDest;
	private float _speedEndAt;
	private FStage _stageGame = MmmFingers2Main.stageGame;

	private List<string> _challengeContraptions = new List<string>();

	private float _shakeTime;
	private float _shakeAmount = 5f;
	private float _originX;
	private float _originY;
	private int _maxActiveSplatters;
	private ObjectPool<BloodSplatter> _splatters = new ObjectPool<BloodSplatter>(() => new BloodSplatter("Splatter1"), 20);
	private List<BloodSplatter> _activeSplatters = new List<BloodSplatter>();
	private ObjectPool<RemoteScoreMarker> _remoteScoreMarkers;
	private int _remoteMarkersCreatedUpToFriendIdx;
	private int _remoteMarkersCreatedUpToGlobalIdx;
	private int _remoteMarkersHighestCreatedScore;
	private int _remoteMarkersHighestCreatedGlobalScore;
	private TextBar _textBar;
	private Warning _warning;
	private int _warningNeeded;

	#region accessors

	public bool gameOverByHit
	{
		get
		{
			return _gameOverByHit;
		}
	}

	public bool cleared
	{
		get
		{
			return _cleared;
		}
	}

	public GameStates state
	{
		get
		{
			return _state;
		}
		set
		{
			_state = value;
		}
	}

	public GameModes mode
	{
		get
		{
			return _mode;
		}
	}

	#endregion

	public Game()
	{
		_splatterLayer = new FContainer();

		_stageGame.AddChild(_splatterLayer);

		_remoteScoreMarkerLayer = new FContainer();
		_stageGame.AddChild(_remoteScoreMarkerLayer);

		_dotLayer = new FContainer();
		_stageGame.AddChild(_dotLayer);
		Dots.instance.dotLayer = _dotLayer;
		_shadowLayer = new FContainer();
		_stageGame.AddChild(_shadowLayer);
		_pathLayer = new FContainer();
		_stageGame.AddChild(_pathLayer);
		_enemyLayer = new FContainer();
		_stageGame.AddChild(_enemyLayer);
		_scoreMarkerLayer = new FContainer();
		_stageGame.AddChild(_scoreMarkerLayer);
		_particleLayer = new FContainer();
		_stageGame.AddChild(_particleLayer);
		_demoHandLayer = new FContainer();
		_stageGame.AddChild(_demoHandLayer);

		_particleSystem = new ParticleSystems(256, 8);

		// calculate width to screenwidth ratio
		if (Core.cellsWide * Defines.CELL_SIZE != Futile.screen.width)
		{
			Core.gameScale = 1f / ((Core.cellsWide * Defines.CELL_SIZE) / Futile.screen.width);

			Background.instance.scale = scale;
		}

		// how many cells high can we show, also calc the necessary halfheight variables, and more
		Core.cellsHigh = (int)((Futile.screen.height * (1f / Core.gameScale)) / Defines.CELL_SIZE) + 4;
		Core.gameScaleInv = 1f / Core.gameScale;
		Core.gameWidth = Futile.screen.width * Core.gameScaleInv;
		Core.gameHeight = Futile.screen.height * Core.gameScaleInv;
		Core.gameHalfWidth = Core.gameWidth * .5f;
		Core.gameHalfHeight = Core.gameHeight * .5f;
		Core.gameLoopWidth = Core.gameWidth + 80f;
		Core.shadowLayer = _shadowLayer;
		Core.baseLayer = _pathLayer;
		Core.markerLayer = _scoreMarkerLayer;

        Debug.Log("Core.gameScale: " + Core.gameScale + ", gameScaleInv: " + Core.gameScaleInv);
        
        // scale to that ratio
        MmmFingers2Main.stageBackground.scale = Core.gameScale;
		_stageGame.scale = Core.gameScale;

		// initialize some core stuff
		Core.Init();

		ContraptionsManager.instance.Init();

		_remoteScoreMarkers = new ObjectPool<RemoteScoreMarker>(() => new RemoteScoreMarker(Core.gameWidth), 5);

		FSprite halfway = new FSprite("Blank");
		halfway.color = Color.blue;
		halfway.alpha = .1f;
		halfway.width = Core.gameWidth;
		halfway.height = 1f;

		_upper = new FSprite("Blank");
		_upper.color = Color.red;
		_upper.width = Futile.screen.width;
		_upper.height = 100f;
		_upper.anchorY = 0f;

		_lower = new FSprite("Blank");
		_lower.color = Color.blue;
		_lower.width = Futile.screen.width;
		_lower.height = 10f;

		AddScoreMarker(10, TextManager.GetInstance().GetText("MARKER_OVERALL_RECORD"), 0, 100000);
		AddScoreMarker(20, TextManager.GetInstance().GetText("MARKER_DAILY_RECORD"), 0, 100000);
		AddScoreMarker(30, TextManager.GetInstance().GetText("MARKER_SESSION_RECORD"), 0, 100000);
		AddScoreMarker(40, TextManager.GetInstance().GetText("MARKER_PREVIOUS_SCORE"), 0, 100000);
		AddScoreMarker(50, TextManager.GetInstance().GetText("MARKER_AVERAGE_SCORE"), 0, 100000);
		AddScoreMarker(60, TextManager.GetInstance().GetText("MARKER_CHALLENGE_RECORD"), 0, 100000);
		AddScoreMarker(70, "!\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\u007F", 0, 10000);
		Core.RemoveAllGizmos();
	}

	private void EnableDemoHand()
	{
		_demoHand = new DemoHand();
		_demoHandLayer.AddChild(_demoHand);
	}

	public void CleanUp()
	{
		_speedModifierDest = 1f;
		_particleSystem.Flush();
		Core.RemoveAllGizmos();
		if (_trail != null)
		{
			_trail.RemoveFromContainer();
			_trail = null;
		}
		for (int i = 0; i < _activeSplatters.Count; i++)
		{
			BloodSplatter splatter = _activeSplatters[i];
			_splatters.PutObject(splatter);
			splatter.RemoveFromContainer();
			splatter.Reset();
		}
		_activeSplatters.Clear();

		// remove remote score markers
		int nrOfRemoteMarkers = _remoteScoreMarkers.objects.Count;
		for (int i = nrOfRemoteMarkers - 1; i >= 0; i--)
		{
			RemoteScoreMarker remoteScoreMarker = _remoteScoreMarkers.objects[i];
			remoteScoreMarker.RemoveFromContainer();
			_remoteScoreMarkers.PutObject(remoteScoreMarker);
		}
		if (_textBar != null)
		{
			_textBar.RemoveFromContainer();
			_textBar = null;
		}
		if (_warning != null)
		{
			_warning.RemoveFromContainer();
			_warning = null;
		}
		if (_demoHand != null)
		{
			_demoHand.RemoveFromContainer();
			_demoHand = null;
		}
	}

	private void AddSplatter(float x, float y, float size, float rotation, float alpha, int type, bool isNew = true)
	{
		if (Core.screenshotMode)
		{
			return;
		}
		BloodSplatter splatter = _splatters.GetObject();
		splatter.x = x;
		splatter.y = y;
		splatter.scale = size;
		splatter.startSize = size;
		splatter.endSize = size * 1.2f;
		splatter.rotation = rotation;
		splatter.alpha = alpha;
		splatter.type = type;
		int splatterColor = 0;
		switch (Settings.instance.splatterColor)
		{
			case 0: splatterColor = 0; break;
			case 1: splatterColor = 1; break;
			case 2: splatterColor = 2; break;
			case 3: splatterColor = 3; break;
			case 4: splatterColor = 4; break;
			case 5: splatterColor = Mathf.Abs((int)x + (int)y) % Defines.SPLATTER_COLORS.Length; break; // by position
		}
		splatter.color = Defines.SPLATTER_COLORS[splatterColor];
		splatter.Update(0f);

		_splatterLayer.AddChild(splatter);
		_activeSplatters.Add(splatter);
		if (isNew)
		{
			int challengeNr = -1;
			if (_mode == GameModes.Challenge
				&& Core.activeChallenge != null)
			{
				challengeNr = Core.activeChallenge.challengeNr;
			}
			Splatters.instance.AddSplatter(splatter.x, splatter.y, splatter.rotation, splatter.endSize, splatter.alpha, splatter.type, _mode, challengeNr);
		}
		else
		{
			splatter.Finish();
		}
	}

	private void CreateSplatters()
	{
		AddSplatter(
			Core.touchPos.x,
			Core.touchPos.y,
			NMRandom.Range(1f, 1.25f),
			NMRandom.Float(360),
			.7f, NMRandom.Int(2)
			+ 3
			, true);

		int amount = NMRandom.Int(3);

		for (int i = 0; i < amount; i++)
		{
			AddSplatter(
				Core.touchPos.x + NMRandom.Range(-40, 40),
				Core.touchPos.y + NMRandom.Range(-40, 40),
				NMRandom.Range(.75f, 1.25f),
				NMRandom.Float(360),
				.7f, NMRandom.Int(2)
				+ 1
				, true);
		}
	}

	private void AddScoreMarker(int score, string text, float fromY, float toY)
	{
		if (Core.screenshotMode)
		{
			return;
		}
		if (score < 10)
		{
			return;
		}
		float markerY = (Defines.CELL_SIZE * score) * .5f;
		if (markerY < fromY || markerY > toY)
		{
			return;
		}
		foreach (ScoreMarker currentScoreMarker in Core.scoreMarkers.objects)
		{
			if (Mathf.Abs(currentScoreMarker.y - markerY) < 20)
			{
				return;
			}
		}
		Core.AddScoreMarker(markerY, this, text);
	}

	public void AddScoreMarkers(float fromY, float toY)
	{
		if (_mode == GameModes.Normal)
		{
			AddScoreMarker(Stats.instance.scoreRecord, TextManager.GetInstance().GetText("MARKER_OVERALL_RECORD"), fromY, toY);
			AddScoreMarker(Stats.instance.scoreDailyRecord, TextManager.GetInstance().GetText("MARKER_DAILY_RECORD"), fromY, toY);
			AddScoreMarker(Stats.instance.scoreSessionRecord, TextManager.GetInstance().GetText("MARKER_SESSION_RECORD"), fromY, toY);
			AddScoreMarker(Stats.instance.scorePrevious, TextManager.GetInstance().GetText("MARKER_PREVIOUS_SCORE"), fromY, toY);
			AddScoreMarker((int)Stats.instance.scoreAverage, TextManager.GetInstance().GetText("MARKER_AVERAGE_SCORE"), fromY, toY);
		}
		else if (_mode == GameModes.Daily)
		{
			if (Core.currentDailyChallange != null)
			{
				AddScoreMarker(Core.currentDailyChallange.record, TextManager.GetInstance().GetText("MARKER_CHALLENGE_RECORD"), fromY, toY);
			}
		}
		else if (_mode == GameModes.Challenge)
		{
			// record marker is 0, when not beaten yet, and length * 2, when reached the end
			if (Core.activeChallenge != null
				&& Core.activeChallenge.bestScore > 0 && Core.activeChallenge.bestScore < Core.activeChallenge.length * 2)
			{
				AddScoreMarker(Core.activeChallenge.bestScore, TextManager.GetInstance().GetText("MARKER_CHALLENGE_RECORD"), fromY, toY);
			}
		}
	}

	private void AddRemoteScoreMarker(Score score)
	{
		if (score.playerId.Equals(ScoresAndAchievementsManager.instance.localPlayerId))
		{
			return;
		}

		// maximum amount of remote score markers: 4
		if (score.score > 10 && _remoteScoreMarkers.objects.Count < 4)
		{
			RemoteScoreMarker remoteScoreMarker = _remoteScoreMarkers.GetObject();
			remoteScoreMarker.Reset(score);
			_remoteScoreMarkerLayer.AddChild(remoteScoreMarker);
		}
	}

	private void AddRemoteScoreMarkers(float fromY, float toY)
	{
		if (_mode == GameModes.Challenge)
		{
			return;
		}
		if (ScoresAndAchievementsManager.instance.scoreLoadState != ScoreLoadStates.Done)
		{
			return;
		}
		ScoreSet scoreSet = null;
		switch (_mode)
		{
			case GameModes.Normal:
				scoreSet = ScoresAndAchievementsManager.instance.GetScoreSet(Leaderboards.Best_Score);
				break;
			case GameModes.Daily:
				scoreSet = ScoresAndAchievementsManager.instance.GetScoreSet(Core.FindLeaderboardForDate(Core.currentDailyChallange.date));
				break;
		}
		if (scoreSet == null)
		{
			return;
		}
		int size = scoreSet.friendScores.Count;
		if (_remoteMarkersCreatedUpToFriendIdx < -1)
		{
			_remoteMarkersCreatedUpToFriendIdx = size - 1;
		}
		for (int i = _remoteMarkersCreatedUpToFriendIdx; i >= 0; i--)
		{
			Score score = scoreSet.friendScores[i];
			if (score.score > _remoteMarkersHighestCreatedScore)
			{
				float scoreY = Defines.CELL_SIZE * score.score * .5f;
				if (scoreY >= fromY)
				{
					if (scoreY < toY)
					{
						_remoteMarkersCreatedUpToFriendIdx = i - 1;
						_remoteMarkersHighestCreatedScore = (int)score.score;
						AddRemoteScoreMarker(score);
					}
					else
					{
						break;
					}
				}
				else
				{
					_remoteMarkersCreatedUpToFriendIdx = i - 1;
				}
			}
		}
		size = scoreSet.globalScores.Count;
		if (_remoteMarkersCreatedUpToGlobalIdx < -1)
		{
			_remoteMarkersCreatedUpToGlobalIdx = size - 1;
		}
		for (int i = _remoteMarkersCreatedUpToGlobalIdx; i >= 0; i--)
		{
			Score score = scoreSet.globalScores[i];
			if (score.score > _remoteMarkersHighestCreatedScore && score.score > _remoteMarkersHighestCreatedGlobalScore)
			{
				float scoreY = Defines.CELL_SIZE * score.score * .5f;
				if (scoreY >= fromY)
				{
					if (scoreY < toY)
					{
						_remoteMarkersCreatedUpToGlobalIdx = i - 1;
						_remoteMarkersHighestCreatedScore = (int)score.score;
						_remoteMarkersHighestCreatedGlobalScore = (int)score.score + Core.cellsHigh * 2;
						AddRemoteScoreMarker(score);
					}
					else
					{
						break;
					}
				}
				else
				{
					_remoteMarkersCreatedUpToGlobalIdx = i - 1;
				}
			}
		}
	}

	public void StartNewGameNormal()
	{
		_levelNr = 1;
		_nextLevelStartsAt = Defines.CELLS_PER_LEVEL * Defines.CELL_SIZE;
		_createGizmosUntil = _nextLevelStartsAt - 80f;
		_contraptionSpacing = 4f * Defines.CELL_SIZE;
		Core.AddLevelEnd(
			_nextLevelStartsAt,
			this,
			(_levelNr * 100).ToString(),
			_levelNr
			);
		ScoreBoard.instance.SetModeToScore();

		if (_warningNeeded > 0)
		{
			switch (_warningNeeded)
			{
				case 1:
					_warning = new Warning("Warning_Dont_Let_Go", TextManager.GetInstance().GetText("DONT_LET_GO"));
					break;
				case 2:
					_warning = new Warning("Warning_No_Touch", TextManager.GetInstance().GetText("AVOID_THE_TEETH"));
					break;
			}
			float warningY = Futile.screen.halfHeight * .5f;
			float warningYMax = ScoreBoard.instance.gameY * Core.gameScaleInv - (ScoreBoard.instance.scoreHeight * Core.gameScaleInv * .5f) - _warning.height * .5f;
			_warning.y = Mathf.Min(warningY, warningYMax);
			_warning.rotation = NMRandom.Range(-10, 10);
			_dotLayer.AddChild(_warning);
			_warningNeeded = 0;
		}
	}

	public void StartNewGameDaily()
	{
		Core.currentDailyChallange.attempts++;
		DailyChallangeMananger.instance.Save();

		_levelNr = 1;
		_nextLevelStartsAt = Defines.CELLS_PER_LEVEL * Defines.CELL_SIZE;
		_createGizmosUntil = _nextLevelStartsAt - 80f;
		_contraptionSpacing = 4f * Defines.CELL_SIZE;
		Core.AddLevelEnd(
			_nextLevelStartsAt,
			this,
			(_levelNr * 100).ToString(),
			_levelNr
			);
		ScoreBoard.instance.SetModeToScore();

		string month = TextManager.GetInstance().GetText("MONTH_" + Core.currentDailyChallange.date.Month);
		string day = Core.currentDailyChallange.date.Day.ToString();
		string dateString = string.Format(TextManager.GetInstance().GetText("DATE"), month, day);
		_textBar = new TextBar(
			TextManager.GetInstance().GetText("DAILY_CHALLENGE"),
			dateString,
			null,
			Color.black,
			Defines.textColor,
			.75f
			);
		_textBar.y = Core.gameHeight * .2f;
		AddChild(_textBar);
	}

	public void StartNewGameChallenge()
	{
		Core.activeChallenge.attemptCount++;
		ChallengesData.instance.Save();

		if (Core.activeChallenge.speed > 0)
		{
			_speedEnd = Core.activeChallenge.speed * Core.speedModifier;
			_speedBoost = Core.activeChallenge.speed * Core.speedModifier;
			_speedTurbo = Core.activeChallenge.speed * Core.speedModifier;
			_speedEndAt = 20;
		}
		_nextLevelStartsAt = Core.activeChallenge.length * Defines.CELL_SIZE;
		_createGizmosUntil = _nextLevelStartsAt - 80f;
		_contraptionSpacing = Core.activeChallenge.spacing * Defines.CELL_SIZE;
		Core.AddLevelEnd(
			_nextLevelStartsAt,
			this,
			TextManager.GetInstance().GetText("FINISH"),
			_levelNr
			);

		if (Core.activeChallenge.contraptions != null && !Core.activeChallenge.contraptions.Equals(string.Empty))
		{
			_challengeContraptions = new List<string>(Core.activeChallenge.contraptions.Split(','));
		}
		else
		{
			_challengeContraptions.Clear();
		}
		ScoreBoard.instance.SetModeToBar(Core.activeChallenge.length * 2, Core.activeChallenge.bestScore);

		_textBar = new TextBar(
			TextManager.GetInstance().GetText("CHALLENGE"),
			TextManager.GetInstance().GetText(Core.activeChallenge.challengesSetId) + " " + int.Parse(Core.activeChallenge.challengeId),
			null,
			Color.black,
			Defines.textColor,
			.75f
			);
		_textBar.y = Core.gameHeight * .2f;
		AddChild(_textBar);
	}

	public void StartNewGame(GameModes gameMode)
	{
		CleanUp();

		_mode = gameMode;
		_state = GameStates.Idle;
		_gameOverByHit = false;
		_cleared = false;
		_progress = 0f;

		Core.offset = Vector2.zero;
		_maxActiveSplatters = Settings.instance.qualityLevel == QualityLevel.High ? 20 : 5;
		float speedIncrease = Mathf.Clamp01((Core.cellsHigh - 14f) / 4f);
		Core.speedModifier = NMMath.Lerp(.77f, .85f, speedIncrease);
		Core.touchPos = Vector2.zero;
		_speedStart = 150f * Core.speedModifier;
		_speedEnd = 350f * Core.speedModifier;
		_speedBoost = 450f * Core.speedModifier;
		_speedTurbo = 500f * Core.speedModifier;
		_speedEndAt = 150f;
		_speedModifier = 1f;
		_speedModifierDest = 1f;
		_contraptionsCreated = 0;
		x = 0f;
		y = 0f;
		_stageGame.x = 0f;
		_stageGame.y = 0f;
		Core.pulse_normal = 0f;
		Core.pulse_phased = 0f;

		Background.instance.Reset();

		switch (gameMode)
		{
			case GameModes.Normal:
				Background.instance.NextBackground(0, -Core.gameHalfHeight);
				break;
			case GameModes.Daily:
				int dailyBG = Core.currentDailyChallange.date.Year + Core.currentDailyChallange.date.Month + Core.currentDailyChallange.date.Day;
				dailyBG = dailyBG % Background.nrOfNormalBackgrounds;
				Background.instance.NextBackground(dailyBG, -Core.gameHalfHeight);
				break;
			case GameModes.Challenge:
				int challengeBG = Background.nrOfNormalBackgrounds + int.Parse(Core.activeChallenge.challengeId) % Background.nrOfChallengeBackgrounds;
				Background.instance.NextBackground(challengeBG, -Core.gameHalfHeight);
				break;
		}

		switch (_mode)
		{
			case GameModes.Normal:
				StartNewGameNormal();
				break;
			case GameModes.Daily:
				StartNewGameDaily();
				break;
			case GameModes.Challenge:
				StartNewGameChallenge();
				break;
		}

		ContraptionsManager.instance.ResetForNewGame(240f, Core.activeSeed, _mode);

		Stats.instance.ResetForNewGame(_mode);

		_remoteMarkersCreatedUpToFriendIdx = -2;
		_remoteMarkersCreatedUpToGlobalIdx = -2;
		_remoteMarkersHighestCreatedScore = 0;
		_remoteMarkersHighestCreatedGlobalScore = 0;

		AddSplattersFromList(0f, ContraptionsManager.instance.currentY);
		AddNewGizmos();

		if (Core.showDemoHand
			&& _demoHand == null)
		{
			EnableDemoHand();
		}
	}

	public void LevelEndPassed(LevelEnd levelEnd)
	{
		ParticleEmitter particleEmitter = _particleSystem.AddParticleEmitter("Particles/Particle", _particleLayer);
		Effects.InitEmitter_Line_Star_Blast(particleEmitter, new Vector2(0f, levelEnd.y), Futile.screen.width);

		if (_mode != GameModes.Challenge)
		{
			_levelNr++;
			_nextLevelStartsAt = _levelNr * Defines.CELLS_PER_LEVEL * Defines.CELL_SIZE;
			_createGizmosUntil = _nextLevelStartsAt - 80f;
			Core.AddLevelEnd(
				_nextLevelStartsAt,
				this,
				(_levelNr * 100).ToString(),
				_levelNr
				);
		}
		_contraptionSpacing = NMMath.Lerp(
			4f,
			1f,
			_levelNr / 13f);
		_contraptionSpacing = Math.Max(1f, _contraptionSpacing);
		_contraptionSpacing *= Defines.CELL_SIZE;

		_shakeTime = .25f;
		_shakeAmount = 2.5f;

		SoundPlayer.instance.PlaySound("Level_Marker_Hit");
		
		// on a new levelmarker we reset the seed to be equal to the current game level
		// so the level will be exactly the same as other people playing the level
		if (_mode == GameModes.Daily)
		{
			ContraptionsManager.instance.ResetContraptionRandom(Core.currentDailyChallange.GetSeed() + _levelNr);
		}
		if (_mode == GameModes.Challenge)
		{
			// finish challenge, success!
			GameOverChallengeCleared();
		}
	}

	public void LevelEndEnteredScreen(LevelEnd levelEnd)
	{
		switch (_mode)
		{
			case GameModes.Normal:
				int backgroundId = levelEnd.levelNr % Background.nrOfNormalBackgrounds;
				Background.instance.NextBackground(backgroundId, levelEnd.y);
				break;
			case GameModes.Daily:
				int dailyBackgroundId = Core.currentDailyChallange.date.Year + Core.currentDailyChallange.date.Month + Core.currentDailyChallange.date.Day + levelEnd.levelNr;
				dailyBackgroundId = dailyBackgroundId % Background.nrOfNormalBackgrounds;
				Background.instance.NextBackground(dailyBackgroundId, levelEnd.y);
				break;
			case GameModes.Challenge:
			default:
				break;
		}
	}

	public void ScoreMarkerPassed(ScoreMarker scoreMarker)
	{
		ParticleEmitter particleEmitter = _particleSystem.AddParticleEmitter("Particles/Particle", _particleLayer);
		Effects.InitEmitter_Line_Star_Blast(particleEmitter, new Vector2(0f, scoreMarker.y), Futile.screen.width);

		_shakeTime = .25f;
		_shakeAmount = 2.5f;

		SoundPlayer.instance.PlaySound("Record_Marker_Hit");
	}

	public void Intro()
	{
		state = GameStates.Playing;
		_progress = 0f;
	}

	private void GameOver()
	{
		if (_state == GameStates.Playing)
		{
			_gameOverByHit = true;

			_shakeTime = .35f;
			_shakeAmount = 5f;
			_speedModifierDest = 0f;
			state = GameStates.Game_Over;
			CreateSplatters();
			if (_trail != null)
			{
				_trail.RemoveParticleSystem();
			}

			if (_mode == GameModes.Normal && Stats.instance.scoreGame < 25)
			{
				_warningNeeded = 2;
			}
			if (Settings.instance.hapticOn)
			{
#if UNITY_IOS
                Handheld.Vibrate();
#elif UNITY_ANDROID
				Handheld.Vibrate();
#endif
			}
		}
	}

	public void GameOverRelease()
	{
		if (_state == GameStates.Playing)
		{
			_gameOverByHit = false;

			SoundPlayer.instance.PlaySound("Release");
			if (_trail != null)
			{
				_trail.RemoveParticleSystem();
			}

			_warningNeeded = 1;
			_speedModifierDest = 0f;
			state = GameStates.Game_Over;
		}
	}

	public void GameOverChallengeCleared()
	{
		if (_state == GameStates.Playing)
		{
			_gameOverByHit = false;
			_cleared = true;
			if (_trail != null)
			{
				_trail.RemoveParticleSystem();
			}
			_speedModifierDest = 0f;
			state = GameStates.Game_Over;
		}
	}

	private void UpdateSplatters()
	{
		for (int i = _activeSplatters.Count - 1; i >= 0; i--)
		{
			BloodSplatter splatter = _activeSplatters[i];
			splatter.Update(Core.time);
			if (splatter.obsolete)
			{
				_splatters.PutObject(splatter);
				splatter.RemoveFromContainer();
				splatter.Reset();
				_activeSplatters.Remove(splatter);
			}
		}
	}

	private void UpdateScoreMarkers()
	{
		// remove remote score markers y has passed
		int nrOfRemoteMarkers = _remoteScoreMarkers.objects.Count;
		for (int i = nrOfRemoteMarkers - 1; i >= 0; i--)
		{
			RemoteScoreMarker remoteScoreMarker = _remoteScoreMarkers.objects[i];
			if (remoteScoreMarker.y + remoteScoreMarker.height < Core.bottomVisibleY)
			{
				remoteScoreMarker.RemoveFromContainer();
				_remoteScoreMarkers.PutObject(remoteScoreMarker);
			}
		}
	}

	private void UpdateGizmos()
	{
		for (int i = Core.activeGizmos.Count - 1; i >= 0; i--)
		{
			Gizmo gizmo = Core.activeGizmos[i];
			if (gizmo.obsolete)
			{
				Core.RemoveGizmo(gizmo);
			}
		}
		Dots.instance.StartPositioningDots();
		for (int i = Core.activeGizmos.Count - 1; i >= 0; i--)
		{
			Gizmo gizmo = Core.activeGizmos[i];
			gizmo.Update();
			if (((gizmo.gizmoType == GizmoTypes.ContraptionEnd)
				|| (gizmo.gizmoType == GizmoTypes.LevelEnd)
				|| (gizmo.gizmoType == GizmoTypes.ScoreMarker))
				&& gizmo.y < Core.bottomVisibleY
				&& !gizmo.obsolete)
			{
				gizmo.SetObsolete();
			}
			if (Core.touched)
			{
				if (_state == GameStates.Playing)
				{
					if (gizmo.CollidesWith(Core.touchPos))
					{
						Stats.instance.gameOverBitten++;
						SoundPlayer.instance.PlaySound("Hit");
						GameOver();
					}
				}
			}
		}
		for (int i = Core.activeGizmos.Count - 1; i >= 0; i--)
		{
			Gizmo gizmo = Core.activeGizmos[i];
			if (gizmo is MonsterGizmo)
			{
				MonsterGizmo monster = (MonsterGizmo)gizmo;
				if (monster.shadow != null)
				{
					monster.shadow.Update();
				}
			}
		}
		Dots.instance.EndPositioningDots();
	}

	private void AddSplattersFromList(float fromY, float toY)
	{
		int challengeNr = -1;
		if (_mode == GameModes.Challenge
			&& Core.activeChallenge != null)
		{
			challengeNr = Core.activeChallenge.challengeNr;
		}
		for (int i = 0; i < Splatters.instance.splatters.Count; i++)
		{
			Splatter splatter = Splatters.instance.splatters[i];
			if (splatter.gameMode == _mode
				&& splatter.challengeNr == challengeNr
				&& splatter.y >= fromY
				&& splatter.y < toY
				&& _activeSplatters.Count < _maxActiveSplatters)
			{
				AddSplatter(splatter.x, splatter.y, splatter.size, splatter.rotation, splatter.alpha, splatter.type, false);
			}
		}
	}

	private void AddNewGizmos()
	{
		Vector2 gridPos = new Vector2(
			0f, Futile.screen.halfHeight);
		gridPos.y -= Core.offset.y * Core.gameScaleInv;
		gridPos *= Core.gameScaleInv;

		switch (_mode)
		{
			case GameModes.Normal:
				Core.difficulty = NMMath.Lerp(0f, 1f, Mathf.Clamp01(-Core.offset.y / 10000f));
				break;
			case GameModes.Daily:
				Core.difficulty = NMMath.Lerp(0f, 1f, Mathf.Clamp01(-Core.offset.y / 5000f));
				break;
			case GameModes.Challenge:
				Core.difficulty = Core.activeChallenge.difficulty;
				break;
		}

		// if the challenge is done, and gameover starts, stop creating new gizmos
		if (_mode == GameModes.Challenge
			&& ContraptionsManager.instance.currentY > Core.activeChallenge.length * Defines.CELL_SIZE)
		{
			return;
		}

		if (ContraptionsManager.instance.currentY < (gridPos.y + 80f))
		{
			float oldY = ContraptionsManager.instance.currentY;
			float availableY = _createGizmosUntil - ContraptionsManager.instance.currentY;
			int contraption = -1;
			if (availableY >= 0)
			{
				contraption = ContraptionsManager.instance.GetRandomContraption(availableY);
				if (_mode == GameModes.Challenge)
				{
					// make sure no contraptions with id 1000+ are selected
					while (contraption >= 1000)
					{
						contraption = ContraptionsManager.instance.GetRandomContraption(availableY);
					}
				}
			}

			// we want the player to have an easy go at it, if their last score was under 25
			if (_mode == GameModes.Normal
				&& Stats.instance.scorePrevious < 25
				&& _contraptionsCreated == 0)
			{
				contraption = Stats.instance.previousStartContraption;
			}
			// new players always get the same first two obstacles
			if(_mode == GameModes.Normal
				&& Stats.instance.scoreRecord == 0
				&& _contraptionsCreated == 0)
			{
				contraption = 24;
			}
			if (_mode == GameModes.Normal
				&& Stats.instance.scoreRecord == 0
				&& _contraptionsCreated == 1)
			{
				contraption = 47;
			}

			float spacing = _contraptionSpacing;
			if (_mode == GameModes.Challenge
				&& _challengeContraptions.Count > 0)
			{
				contraption = int.Parse(_challengeContraptions[0]);
				_challengeContraptions.RemoveAt(0);
				if (_challengeContraptions.Count > 0
					&& _challengeContraptions[0].Contains("."))
				{
					float c = float.Parse(_challengeContraptions[0], System.Globalization.CultureInfo.InvariantCulture);
					spacing = c * Defines.CELL_SIZE;
					_challengeContraptions.RemoveAt(0);
				}
			}

			if (contraption >= 0)
			{
				if (_mode == GameModes.Normal
					&& _contraptionsCreated == 0)
				{
					Stats.instance.previousStartContraption = contraption;
				}
				Core.diamondsNeeded += NMRandom.Int(100) < 25 ? 1 : 0;
				Core.diamondsNeeded = Math.Min(3, Core.diamondsNeeded);
				ContraptionsManager.instance.CreateContraption(contraption);
				ContraptionsManager.instance.AddSpacing(spacing);

				_contraptionsCreated++;
				if (ContraptionsManager.instance.currentY > _createGizmosUntil)
				{
					ContraptionsManager.instance.currentY = _createGizmosUntil + 4f * Defines.CELL_SIZE;
					_createGizmosUntil += Defines.CELLS_PER_LEVEL * Defines.CELL_SIZE;
				}
			}
			else
			{
				ContraptionsManager.instance.currentY = _createGizmosUntil + 4f * Defines.CELL_SIZE;
				_createGizmosUntil += Defines.CELLS_PER_LEVEL * Defines.CELL_SIZE;
			}
			if (ContraptionsManager.instance.currentY > oldY)
			{
				AddSplattersFromList(oldY, ContraptionsManager.instance.currentY);
				AddScoreMarkers(oldY, ContraptionsManager.instance.currentY);
				AddRemoteScoreMarkers(oldY, ContraptionsManager.instance.currentY);
			}
		}
	}

	public void Update(float time)
	{
		Core.CalcPulses(time * _speedModifier);

		switch (_state)
		{
			case GameStates.Idle:
				_progress += Core.time;
				if (_progress > .5f && Core.touched)
				{
					if (_player == null)
					{
						_player = new Player(Core.touchPos.x, Core.touchPos.y);
						_enemyLayer.AddChild(_player);
					}
					string trailFileName = TrailData.instance.GetActiveTrail();
					TrailInfo trailInfo = TrailData.instance.GetTrailInfo(trailFileName);
					if (Settings.instance.randomizeTrail)
					{
						trailInfo = TrailData.instance.GetRandomUnlockedTrailInfo();
					}
					trailInfo.used++;
					TrailData.instance.Save();
					if (!Core.screenshotMode)
					{
						_trail = TrailManager.instance.GetTrail(trailInfo);
						_enemyLayer.AddChild(_trail);
					}
					if (_textBar != null)
					{
						_textBar.Hide();
						_textBar = null;
					}
					switch (_mode)
					{
						case GameModes.Normal:
							SoundPlayer.instance.PlayMusic("Game_Main", 0f);
							break;
						case GameModes.Daily:
							SoundPlayer.instance.PlayMusic("Game_Daily_Challenge", 0f);
							break;
						case GameModes.Challenge:
							SoundPlayer.instance.PlayMusic("Game_Challenge", 0f);
							break;
					}
					_state = GameStates.Playing;
				}
				break;
			case GameStates.Playing:
				// update current score
				float scoreFromY = Core.touchPos.y / (Defines.CELL_SIZE * (1f / Defines.SCORE_PER_CELL));
				if (scoreFromY > Stats.instance.scoreGame)
				{
					Stats.instance.scoreGame = (int)scoreFromY;
				}

				AddNewGizmos();
				break;
			case GameStates.Game_Over:
				break;
		}

		UpdateGizmos();
		UpdateSplatters();
		UpdateScoreMarkers();
		_particleSystem.Update(time, 0f, 0f);

		if (_state != GameStates.Idle)
		{
			float speed = 0f;
			float currentScore = Stats.instance.scoreGame;
			if (currentScore < 1000f)
			{
				// normal speedup, till it is decided by speedEnd
				float lerp = currentScore / _speedEndAt;
				speed = NMMath.Lerp(_speedStart, _speedEnd, Mathf.Clamp01(lerp));
			}
			else if (currentScore < 2000f)
			{
				// boost speed for a while
				float lerp = (currentScore - 1000f) / 1000f;
				speed = NMMath.Lerp(_speedEnd, _speedBoost, Mathf.Clamp01(lerp));
			}
			else
			{
				// turbo speed for a while
				float lerp = (currentScore - 2000f) / 1000f;
				speed = NMMath.Lerp(_speedBoost, _speedTurbo, Mathf.Clamp01(lerp));
			}
			_speedModifier = NMMath.Merge(_speedModifier, _speedModifierDest, 1f * Core.monsterTime);
			Core.offset.y -= Core.monsterTime * speed * _speedModifier * Core.gameScale * Core.gameScale;
		}

		_upper.y = ContraptionsManager.instance.currentY;
		_lower.y = _createGizmosUntil;
		if (_demoHand != null)
		{
			_demoHand.x = Core.touchPos.x;
			_demoHand.y = Core.touchPos.y;
			_demoHand.rotation = _demoHand.x * .1f;
			_demoHand.MoveToFront();
			_demoHand.alpha = Core.touched ? 1f : 0f;
		}

		if ((_state == GameStates.Game_Over) && _gameOverByHit && Core.touched && NMRandom.Int(100) < 6)
		{
			AddSplatter(
				Core.touchPos.x + NMRandom.Range(-10, 10),
				Core.touchPos.y + NMRandom.Range(-10, 10),
				NMRandom.Range(1f, 2f),
				NMRandom.Float(360f),
				.7f,
				NMRandom.Int(2) + 5,
				true);
		}

		float offsetShakeX = 0f;
		float offsetShakeY = 0f;
		if (_shakeTime > 0f)
		{
			_shakeTime -= time;
			offsetShakeX = NMRandom.Range(-_shakeAmount, _shakeAmount);
			offsetShakeY = NMRandom.Range(-_shakeAmount, _shakeAmount);
		}
		Futile.instance.camera.transform.position = new Vector3(offsetShakeX, -Core.offset.y * Core.gameScaleInv + offsetShakeY, 0f);

		if (Core.touched)
		{
			Core.touchPosOld = Core.touchPos;
			Core.touchPos = Core.touchPosScreen;
			Core.touchPos.y -= Core.offset.y * Core.gameScaleInv;
			Core.touchPos *= Core.gameScaleInv;
		}

		if (_trail != null)
		{
			_trail.Update();
		}
	}
}
