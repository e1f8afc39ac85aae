using PaperPlaneTools;
using UnityEngine;

/// <summary>
/// Asks the player to rate the game once enough games were played, until they do. Its counters
/// are kept in PlayerPrefs.
/// </summary>
public class RateManager
{
	private const string _keyGamesPlayed = "RateManager.gamesPlayed";
	private const string _keyRated = "RateManager.rated";
	// The app's store page: the app id is the products' package name.
	private static readonly string _rateURL = "https://play.google.com/store/apps/details?id=" + Products.remove_ads.Substring(0, Products.remove_ads.LastIndexOf('.'));

	// Games before the first prompt, and again before the next one after a "later".
	private const int GAMES_BEFORE_PROMPT = 10;

	private static RateManager _instance;

	private RateBoxSettings _settings = new RateBoxSettings();

	public static RateManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new RateManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Without force, each call counts a played game and the prompt shows only once enough were
	/// played and the game was not rated yet.
	/// </summary>
	public void ShowRateDialog(bool force)
	{
		if (!force)
		{
			if (PlayerPrefs.GetInt(_keyRated, 0) == 1)
			{
				return;
			}

			int gamesPlayed = PlayerPrefs.GetInt(_keyGamesPlayed, 0) + 1;
			PlayerPrefs.SetInt(_keyGamesPlayed, gamesPlayed);
			if (gamesPlayed < GAMES_BEFORE_PROMPT)
			{
				return;
			}
		}

		// Counting starts again, so "later" postpones the prompt by the same number of games.
		PlayerPrefs.SetInt(_keyGamesPlayed, 0);

		Dialog dialog = new DialogYesNo(
			TextManager.GetInstance().GetText("RATE"),
			TextManager.GetInstance().GetText("RATE_TEXT"),
			TextManager.GetInstance().GetText("YES"),
			TextManager.GetInstance().GetText("LATER"));
		dialog.Show(DialogAnimations.SlideDown);
		// On the top stage: the menu, put back on the GUI stage once it opens, stays under the prompt.
		MmmFingers2Main.stageTransition.AddChild(dialog);
		dialog.DialogClosed += delegate(Dialog closedDialog)
		{
			if ("Yes".Equals(closedDialog.lastPressedButtonData))
			{
				OpenRateURL();
			}
			closedDialog.RemoveFromContainer();
		};
	}

	public void OpenRateURL()
	{
		PlayerPrefs.SetInt(_keyRated, 1);

		if (_settings.UseIOSReview)
		{
			Debug.Log("[RateManager] asks for the native review dialog");
		}
		else
		{
			Application.OpenURL(_rateURL);
		}
	}

	public void Reset()
	{
		PlayerPrefs.DeleteKey(_keyGamesPlayed);
		PlayerPrefs.DeleteKey(_keyRated);
	}
}
