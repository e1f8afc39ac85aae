/*
 * Checks that a fresh start opens on the menu and that the menu text follows the device language,
 * falling back to English for a language the game has no texts for.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheGameStartsOnTheMenu()
	{
		TestGame game = new TestGame();
		game.Run("wait 3");
		string screen = game.Screen();
		Assert.Contains("\"TOUCH AND HOLD TO PLAY\"", screen);
		Assert.Contains("Button_Settings", screen);
		Assert.Contains("DiamondBar", screen);
		Assert.Equal(MenuStates.Open, Menu.instance.menuState);
	}

	[Fact]
	public void TheDevicesLanguageIsShownWhenTheGameHasItsTextsElseEnglish()
	{
		TestGame game = new TestGame();
		// beforeStart runs after the reset and before the scene is built, so the language is set
		// before the game reads it.
		game.beforeStart = () => Application.systemLanguage = SystemLanguage.German;
		game.Restart();
		game.Run("wait 3");
		Assert.Contains("\"ZUM SPIELEN BERÜHREN UND HALTEN\"", game.Screen());

		game.beforeStart = () => Application.systemLanguage = SystemLanguage.Unknown;
		game.Restart();
		game.Run("wait 3");
		Assert.Contains("\"TOUCH AND HOLD TO PLAY\"", game.Screen());
	}
}
