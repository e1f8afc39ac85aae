// Stand-in for the GoKit tween library: starts tweens and hands them to the per-frame runner.
using UnityEngine;

public static class Go
{
	private static GoRunner _runner;

	public static GoTween to(object target, float duration, TweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);

		// Also made again when the engine has destroyed the previous one.
		if (_runner == null)
		{
			_runner = new GameObject("Go").AddComponent<GoRunner>();
		}

		_runner.AddTween(tween);

		return tween;
	}
}
