/*
 * A medal icon for one rank that can drop onto the screen, burst into particles and show a banner
 * with a count. The constructor picks the sprite from the rank. Locked or unfinished ranks are
 * drawn dark, with a radial progress fill and percent label. Show starts a state machine in Update
 * that goes Delay, then Dropping, then Done. In Done, the banner's vertical scale is eased toward
 * the target set by ShowBanner and HideBanner. AddBanner must be called before the banner methods.
 * Update runs only after Show or Sparkle registers it.
 */
using UnityEngine;

public enum MedalStates
{
	Idle,
	Delay,
	Dropping,
	Shake,
	Done
}

public class Medal : FSpacer {
	/// <summary>
	/// Index by Rank_States constant; the Cleared entry is the count that progress percentages are
	/// measured against.
	/// </summary>
	public static int[] scoreForRank = { 250, 500, 750, 1000 };
	public static int[] rankStatesValues = { 1, 100, 250 }; /* Once, Cleared, Complete */

	private ParticleSystems _particleSystem;
	private FContainer _particleLayerBottom;
	private FContainer _particleLayerTop;

	private FSprite _medal;
	private FRadialWipeSprite _medalProgress;

	private int _rank;
	private MedalStates _state;
	private float _progress;
	private float _scaleSource;
	private float _scaleDest;

	private float _delayTime;

	private float _orgX;
	private float _orgY;
	private float _shakeTime;
	private NMLabel _label;
	private NMButton _button;

	private FSpacer _bannerContainer;
	private float _bannerProgress;
	private float _bannerProgressDest;
	private float _bannerShowTime;
	private float _bannerDelay;

	/// <summary>
	/// rank is a Ranks constant and rankState a Rank_States constant. A rank value outside
	/// Bronze–Diamond leaves the sprite name as just "Medal_".
	/// </summary>
	public Medal(int rank, int rankState, bool clickable = false) : base(FSpacerType.Vertical, false) {
		_rank = rank;
		
		string medalName = "Medal_";

		switch(rank) {
			case Ranks.Bronze: {
				medalName += "Bronze";
				break;
			}
			case Ranks.Silver: {
				medalName += "Silver";
				break;
			}
			case Ranks.Gold: {
				medalName += "Gold";
				break;
			}
			case Ranks.Diamond: {
				medalName += "Diamond";
				break;
			}
		}

		_particleLayerBottom = new FContainer();
		AddStaticChild(_particleLayerBottom);

		_medal = new FSprite(medalName);
		AddChild(_medal);

		// A rank never reached (None, -1) is drawn as a solid black silhouette.
		if(rankState < Rank_States.Once) {
			_medal.color = Color.black;
			_medal.shader = FShader.SolidColored;
		}

		_particleLayerTop = new FContainer();
		AddChild(_particleLayerTop);

		UpdatePositions();

		// Show progress bar?
		if(rankState < Rank_States.Cleared) {
			int collected = Stats.instance.medalsCollected[rank];
			float progress = (float)collected / Medal.rankStatesValues[Rank_States.Cleared];

			_medal.color = Color.black;
			_medal.alpha = 0.5f;

			if((collected > 0) && (progress <= 1.0f)) {
				_medalProgress = new FRadialWipeSprite(medalName, true, 0.0f, progress);
				_medalProgress.x = _medal.x;
				_medalProgress.y = _medal.y;
				_medalProgress.alpha = 0.6f;
				AddStaticChild(_medalProgress);

				// With a fill drawn on top, the base medal switches to an opaque tint so the wiped
				// part shows against it.
				_medal.color = RXColor.GetColorFromHex(0x473B80);
				_medal.alpha = 1.0f;

				_label = new NMLabel(Defines.font, string.Format("{0}%", (int)Mathf.Round(progress * 100.0f)), Defines.textFontSizeSmall);
				_label.x = _medal.x;
				_label.y = _medal.y - 2.0f;
				_label.alpha = 1.0f;
				AddStaticChild(_label);
			}
		}

		_state = MedalStates.Idle;
		_progress = 0.0f;

		// The clickable button is invisible and scaled to 1.3, so it adds a slightly larger tap
		// area over the medal that opens the stats dialog.
		if(clickable) {
			_button = NMButton.Create(medalName);
			_button.alpha = 0.0f;
			_button.scale = 1.3f;
			AddStaticChild(_button);

			_button.SignalRelease += delegate (FButton button) {
				Dialog dialog = new DialogStats();
				dialog.Show(DialogAnimations.SlideDown);
				dialog.DialogClosed += delegate (Dialog d) {
					d.RemoveFromContainer();
				};
				MmmFingers2Main.stageGui.AddChild(dialog);
			};
		}
	}

	/// <summary>
	/// Builds the banner behind the medal, fully shown (progress 1). The count is capped at 999, so
	/// 1500 reads "999". The label stays hidden until MakeLabelVisible unless labelVisible is true.
	/// </summary>
	public void AddBanner(int collected, int rankState, bool labelVisible = false) {
		string bannerName = "Medal_Banner";

		switch(rankState) {
			case Rank_States.None: 
			case Rank_States.Once: {
				bannerName = "Medal_Banner";
				break;
			}
			case Rank_States.Cleared: {
				bannerName = "Medal_Banner_Cleared";
				break;
			}
			case Rank_States.Complete: {
				bannerName = "Medal_Banner_Complete";
				break;
			}
		}

		_bannerContainer = new FSpacer(FSpacerType.Vertical, false);
		AddStaticChild(_bannerContainer);

		FSprite banner = new FSprite(bannerName);
		_bannerContainer.AddChild(banner);

		_bannerContainer.UpdatePositions();
		_bannerContainer.x = 0.0f;
		// Shifts the banner down by half its height, so it hangs below the medal's centre.
		_bannerContainer.y = -banner.height * 0.5f;

		collected = (collected > 999) ? 999 : collected;

		_label = new NMLabel(Defines.font, collected.ToString("#,##0"), Defines.medalBannerTextFontSize);
		_label.alpha = 0.8f;
		_label.x = banner.x;
		_label.y = banner.y - (banner.height * 0.5f) + (_label.height * 0.5f) + 15.0f;
		_label.isVisible = labelVisible;
		_bannerContainer.AddStaticChild(_label);

		_bannerContainer.MoveToBack();

		_bannerProgress = 1.0f;
		_bannerProgressDest = 1.0f;
	}

	/// <summary>
	/// Collapses the banner and lets it grow after 0.5 s. Setting the show time to float.MaxValue
	/// keeps it up until HideBanner sets a countdown.
	/// </summary>
	public void ShowBanner() {
		_bannerProgress = 0.0f;
		_bannerProgressDest = 1.0f;
		_bannerDelay = 0.5f;
		_bannerContainer.scaleY = 0.0f;
		_bannerShowTime = float.MaxValue;
	}

	/// <summary>
	/// delay is counted down only in the Done state; when it reaches zero, the banner eases closed.
	/// </summary>
	public void HideBanner(float delay) {
		_bannerShowTime = delay;
	}

	public void Show(float delay) {
		// The medal's current scale becomes the landing scale, and it starts at twice that, fully
		// transparent.
		_delayTime = delay;
		_state = MedalStates.Delay;
		_progress = 0.0f;

		_scaleSource = 2.0f;
		_scaleDest = scale;
		alpha = 0.0f;
		scale = _scaleSource;

		ListenForUpdate(Update);

		if(_particleSystem == null) {
			_particleSystem = new ParticleSystems(32, 8);
		}
	}

	public void MakeLabelVisible() {
		if(_label != null) {
			_label.isVisible = true;
		}
	}

	public void Sparkle() {
		if(_particleSystem == null) {
			_particleSystem = new ParticleSystems(32, 8);
		}

		ParticleEmitter sparkles = _particleSystem.AddParticleEmitter("Particles/Sparkle", _particleLayerTop);
		// Adds a sparkle emitter on the top layer around the medal's edge, passing rank + 1 (1 for
		// Bronze up to 4 for Diamond).
		Effects.InitEmitter_Medal_Sparkle(sparkles, Vector2.zero, _medal.width * 0.5f, _rank + 1);

		ListenForUpdate(Update);
	}

	public void Update() {
		switch(_state) {
			case MedalStates.Idle: {
				break;
			}
			case MedalStates.Delay: {
				// Counts up in seconds until the Show delay is reached.
				_progress += Core.time;

				if(_progress >= _delayTime) {
					_state = MedalStates.Dropping;
					_progress = 0.0f;

					// The sound starts 0.35 s later, about when the roughly 1/3 s drop ends.
					SoundPlayer.instance.PlaySoundDelayed("Medal_Awarded", 0.35f);
					// _label is set only by the progress display or AddBanner; a medal with neither
					// has no label to show.
					MakeLabelVisible();
				}

				break;
			}
			case MedalStates.Dropping: {
				// The drop lasts about 1/3 s at three times real time. The final values are then
				// set exactly, since the eased lerp may overshoot.
				_progress += Core.time * 3.0f;

				alpha = NMMath.Lerp_ease(0.0f, 1.0f, _progress, EaseMethods.easeMethodOutCubic);
				scale = NMMath.Lerp_ease(_scaleSource, _scaleDest, _progress, EaseMethods.easeMethodInCubic);

				if(_progress >= 1.0f) {
					_state = MedalStates.Done;
					_progress = 0.0f;

					scale = _scaleDest;
					alpha = 1.0f;

					// On landing, ray and star bursts go on the bottom layer behind the medal
					// sprite.
					ParticleEmitter rays = _particleSystem.AddParticleEmitter("Particles/Rays", _particleLayerBottom);
					rays.shader = FShader.Additive;
					Effects.InitEmitter_Medal_Halo_Blast(rays, Vector2.zero, 1.25f);

					ParticleEmitter stars = _particleSystem.AddParticleEmitter("Particles/Particle", _particleLayerBottom);
					stars.shader = FShader.Additive;
					Effects.InitEmitter_Medal_Star_Blast(stars, Vector2.zero, _medal.width * 0.75f);

					_orgX = x;
					_orgY = y;
					_shakeTime = 0.25f;
				}

				break;
			}
			case MedalStates.Shake: {
				_progress += Core.time;

				if(_progress < _shakeTime) {
					x = _orgX + NMRandom.Range(-2.0f, 2.0f);
					y = _orgY + NMRandom.Range(-2.0f, 2.0f);
				}
				else {
					x = _orgX;
					y = _orgY;
					_state = MedalStates.Done;
					_progress = 0.0f;
				}

				break;
			}
			case MedalStates.Done: {
				_bannerShowTime -= Core.time;

				if(_bannerShowTime <= 0.0f) {
					_bannerProgressDest = 0.0f;
				}

				// The banner does not move while current and target are equal, as after AddBanner.
				// After ShowBanner, it waits _bannerDelay, then eases scaleY with out-back easing.
				if(_bannerProgress != _bannerProgressDest) {
					// Delay before animating the banner
					if(_bannerDelay > 0.0f) {
						_bannerDelay -= Core.time;
					}
					else {
						_bannerProgress = NMMath.Merge(_bannerProgress, _bannerProgressDest, 3.0f * Core.time);

						_bannerContainer.scaleY = NMMath.Lerp_clamp_ease(0.0f, 1.0f, _bannerProgress, EaseMethods.easeMethodOutBack);
					}
				}

				break;
			}
		}

		// Particles keep updating in every state once a system exists, so bursts and sparkles
		// finish after the state machine settles.
		if(_particleSystem != null) {
			_particleSystem.Update(Core.time, 0.0f, 0.0f);
		}
	}

	public MedalStates state {
		get {
			return _state;
		}
	}

	public float progress {
		get {
			return _progress;
		}
	}
}
