using System;
using UnityEngine;

/// <summary>
/// The scene's main script: sets up Futile and the stages the game draws on, starts the services,
/// switches pages and keeps the frame times in Core.
/// </summary>
public class MmmFingers2Main : MonoBehaviour
{
	public static MmmFingers2Main instance;

	// Draw order, bottom to top.
	public static FStage stageBackground;
	public static FStage stageGame;
	public static FStage stageGui;
	public static FStage stageClippedGui;
	public static FStage stageTransition;

	// Shows stageClippedGui, cut to Defines.CLIPPED_GUI_WIDTH; on only while a dialog is on that stage.
	public Camera clippedGuiCamera;

	public FShader solidShader;

	private const string _facebookPageUrl = "https://www.facebook.com/ExampleGameStudio";

	// Trails made of particles as well as a line.
	private static readonly string[] _particleTrailIds = { "Fire", "Stars", "Gold" };

	private Page _currentPage;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		FutileParams futileParams = new FutileParams(false, false, true, false);
		futileParams.AddResolutionLevel(2048.0f, 1.0f, 1.0f, string.Empty);
		futileParams.origin = new Vector2(0.5f, 0.5f);
		gameObject.AddComponent<Futile>().Init(futileParams);

		// Ten cells of Defines.CELL_SIZE fill the screen's width.
		Core.cellsWide = 10;

		Defines.CLIPPED_GUI_WIDTH = Futile.screen.width - Defines.GUI_SPACING * 8.0f;

		stageBackground = new FStage("Background");
		Futile.instance.AddStage(stageBackground);

		stageGame = new FStage("Game");
		Futile.instance.AddStage(stageGame);

		stageGui = new FStage("Gui");
		Futile.instance.AddStage(stageGui);

		// Over the GUI stage: a dialog here draws above the darkener it leaves on stageGui.
		stageClippedGui = new FStage("ClippedGui");
		Futile.instance.AddStage(stageClippedGui);
		clippedGuiCamera = new GameObject("ClippedGuiCamera").AddComponent<Camera>();
		clippedGuiCamera.enabled = false;

		stageTransition = new FStage("Transition");
		Futile.instance.AddStage(stageTransition);

		solidShader = new FShader("Solid");

		Settings.instance.Load();
		TextManager.GetInstance();
		SoundPlayer.instance.Init();
		AdsManager.instance.Init();
		// Made now so the player is signed in and the store is ready before they are needed; the
		// score manager starts itself when made.
		ScoresAndAchievementsManager scoresAndAchievementsManager = ScoresAndAchievementsManager.instance;
		StoreManager storeManager = StoreManager.instance;

		GoToPage(PageTypes.LoadingPage);
	}

	private void Update()
	{
		Core.time = Time.deltaTime;
		Core.monsterTime = Time.deltaTime;
		MessageBar.instance.Update(Core.time);
		// A score load is marked done only when polled.
		((ScoresAndAchievementsManagerGooglePlay)ScoresAndAchievementsManager.instance).CheckForFinished();
	}

	/// <summary>
	/// Replaces the current page with a new page of the given type.
	/// </summary>
	public void GoToPage(PageTypes pageType)
	{
		Page newPage = null;
		switch (pageType)
		{
			case PageTypes.LoadingPage:
				newPage = new LoadingPage();
				break;
			case PageTypes.GamePage:
				newPage = new PageGame();
				break;
		}

		if (_currentPage != null)
		{
			_currentPage.Destroy();
			_currentPage.RemoveFromContainer();
		}

		_currentPage = newPage;
		Futile.stage.AddChild(_currentPage);
		_currentPage.Start();
		_currentPage.Begin();
	}

	public void Flash()
	{
		FlashColor(Color.white);
	}

	public void FlashRed()
	{
		FlashColor(Color.red);
	}

	/// <summary>
	/// Covers the whole screen in the colour and fades it out.
	/// </summary>
	private void FlashColor(Color color)
	{
		FSprite flash = new FSprite(Futile.whiteElement);
		flash.color = color;
		flash.width = Futile.screen.width;
		flash.height = Futile.screen.height;
		stageTransition.AddChild(flash);
		Go.to(flash, 0.5f, new TweenConfig().floatProp("alpha", 0.0f).setEaseType(EaseType.Linear).removeWhenComplete());
	}

	public void OpenFacebookPageJalneRen()
	{
		Application.OpenURL(_facebookPageUrl);
	}

	public GameObject CreateTrail(string trailId)
	{
		GameObject trail = new GameObject("Trail_" + trailId);
		TrailRenderer trailRenderer = trail.AddComponent<TrailRenderer>();
		trailRenderer.time = 0.25f;
		trailRenderer.startWidth = 30.0f;
		trailRenderer.endWidth = 0.0f;

		if (Array.IndexOf(_particleTrailIds, trailId) >= 0)
		{
			trail.AddComponent<ParticleSystem>();
		}
		return trail;
	}

	/// <summary>
	/// The thin sparkling trail behind a flying diamond.
	/// </summary>
	public GameObject CreateDiamondTrail()
	{
		GameObject trail = new GameObject("Trail_Diamond");
		TrailRenderer trailRenderer = trail.AddComponent<TrailRenderer>();
		trailRenderer.time = 0.3f;
		trailRenderer.startWidth = 20.0f;
		trailRenderer.endWidth = 0.0f;

		trail.AddComponent<ParticleSystem>();
		return trail;
	}
}
