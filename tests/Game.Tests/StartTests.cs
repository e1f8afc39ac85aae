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
}
