/*
 * Shows a black full-screen startup page and, on its first update, loads the language, the
 * atlases, the fonts and the saved-data singletons. It wipes that saved data when the stored
 * last-played version is below 20, writes the current version to PlayerPrefs and then switches to
 * the game page. _loaded keeps LoadResources to a single run, and HandleUpdate moves on to
 * GamePage in the same call.
 */
using System;
using UnityEngine;

public class LoadingPage : Page
{
	private const string _key_first_version_played = "First_version_played";
	private const string _key_last_version_played = "Last_version_played";
	private float _time;
	private bool _loaded;

	public LoadingPage() : base(PageTypes.LoadingPage)
	{
		var background = new FSprite(Futile.whiteElement);
		background.color = Color.black;
		background.width = Futile.screen.width;
		background.height = Futile.screen.height;
		AddChild(background);
		var spacer = new FSpacer(FSpacerType.Horizontal, false);
		spacer.spacing = Defines.GUI_SPACING * 4f;
		spacer.UpdatePositions();
		AddChild(spacer);
	}

	public override void Destroy()
	{
		base.Destroy();
	}

	private void LoadResources()
	{
		var textManager = TextManager.GetInstance();
		// Language loading and Defines language setup happen only when Settings holds a non-empty
		// language; otherwise both are left as they are.
		if (!Settings.instance.language.Equals(string.Empty))
		{
			textManager.LoadLanguage(Settings.instance.language);
			Defines.SetupLanguage(Settings.instance.language);
		}
		Futile.atlasManager.LoadAtlas("Atlases/Game");
		Futile.atlasManager.LoadFont("Font_Score", "Font_Score", "Atlases/Font_Score", 0f, 0f);
		Defines.font = Resources.Load("Fonts/Foo") as Font;
		Stats.instance.Load();
		TrailData.instance.Load();
		DailyChallangeMananger.instance.Load();
		ChallengesData.instance.Load();
		Splatters.instance.Load();
		LocalAchievements.instance.Load();
		FreeGiftManager.instance.Load();
		// A missing key leaves this at 0, which is below 20, so a first launch with no stored
		// version also takes the reset branch.
		int lastVersionPlayed = 0;
		if (PlayerPrefs.HasKey(_key_last_version_played))
		{
			lastVersionPlayed = PlayerPrefs.GetInt(_key_last_version_played);
		}
		// Resets run after the loads, so each singleton first reads its saved data and then has it
		// replaced.
		if (lastVersionPlayed < 20)
		{
			Debug.Log("Data was saved with an older version, starting with a clean slate.");
			Stats.instance.Reset();
			Settings.instance.Reset();
			FreeGiftManager.instance.Reset();
			DailyChallangeMananger.instance.Reset();
			ChallengesData.instance.Reset();
			TrailData.instance.Reset();
			LocalAchievements.instance.Reset();
		}
		// Volume is set after the loads and the reset above so it reflects the saved setting.
		SoundPlayer.instance.SetVolume("Sound FXs", (!Settings.instance.soundFxOn) ? 0f : 1f);
		// The last-played key is overwritten on every launch, while the first-played key is
		// written only when it does not exist yet.
		PlayerPrefs.SetInt(_key_last_version_played, 32);
		if (!PlayerPrefs.HasKey(_key_first_version_played))
		{
			PlayerPrefs.SetInt(_key_first_version_played, 32);
		}
		PlayerPrefs.Save();
		_loaded = true;
	}

	public override void HandleUpdate()
	{
		// Loading runs inside the first update rather than in the constructor, and the page change
		// below follows in the same call.
		if (!_loaded)
		{
			LoadResources();
		}
		MmmFingers2Main.stageTransition.AddChild(DiamondBar.instance);
		MmmFingers2Main.instance.GoToPage(PageTypes.GamePage);
	}
}
