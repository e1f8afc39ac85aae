/// <summary>
/// Plain data for one trail: id, unlock flags, counters, price, achievement id.
/// </summary>
public class TrailInfo
{
	public string trailId;
	public bool unlockable;
	public bool unlocked;
	
	public int used;
	public int record;
	
	public int price;
	
	public string achievementId;
}
