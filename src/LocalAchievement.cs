/*
 * Holds one achievement's progress and derives a cleared flag and a percentage clamped to 0–100.
 */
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

	public float CalcPercentage()
	{
		// Example: 3 of 4 gives 75, and 6 of 4 gives 150, clamped to 100.
		float percentage = (float)valueCurrent / valueNeeded * 100f;
		percentage = Mathf.Clamp(percentage, 0f, 100f);
		return percentage;
	}

	public bool IsCleared()
	{
		return valueCurrent >= valueNeeded;
	}
}
