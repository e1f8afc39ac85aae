// Stand-in for the GoKit tween library: the ease curves that the game uses.
using System;

public enum EaseType
{
	Linear,
	BackIn,
	BackOut,
	SineInOut
}

public static class GoEasing
{
	private const float _back = 1.70158f;

	public static float Ease(EaseType easeType, float t)
	{
		switch (easeType)
		{
			case EaseType.BackIn:
				return t * t * ((_back + 1f) * t - _back);
			case EaseType.BackOut:
				t -= 1f;
				return t * t * ((_back + 1f) * t + _back) + 1f;
			case EaseType.SineInOut:
				return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
			default:
				return t;
		}
	}
}
