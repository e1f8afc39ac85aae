using UnityEngine;

public class LocalAchievement
{
	public Achievements achievementId;

	public int valueCurrent;

	public int valueNeeded;

	public float percentageReported;

	public LocalAchievement()
	{
	}

	/// <summary>
	/// Percentage from 0 to 100, clamped so overshooting progress reports 100. Expects valueNeeded
	/// above zero.
	/// </summary>
	public float CalcPercentage()
	{
		float num = (float)valueCurrent / (float)valueNeeded * 100f;
		num = Mathf.Clamp(num, 0f, 100f);
		return num;
	}

	public bool IsCleared()
	{
		return valueCurrent >= valueNeeded;
	}
}
