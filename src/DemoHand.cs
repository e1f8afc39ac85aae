/// <summary>
/// A hand with its shadow, shown over the game for recordings. Its origin is the fingertip, so the
/// game puts it at the touch point and turns and fades it there.
/// </summary>
public class DemoHand : FContainer
{
	public DemoHand()
	{
		FSprite hand = new FSprite("Hand");
		// The fingertip lies left of the hand's centre and up 0.4 of its height (see the tutorial
		// hand's touch rings).
		hand.x = 20.5f;
		hand.y = -hand.height * 0.4f;

		// The shadow lies close under the hand, as for a finger pressing the screen.
		FSprite shadow = new FSprite("Hand_Shadow");
		shadow.alpha = 0.5f;
		shadow.x = hand.x + 3.0f;
		shadow.y = hand.y - 3.0f;

		AddChild(shadow);
		AddChild(hand);
	}
}
