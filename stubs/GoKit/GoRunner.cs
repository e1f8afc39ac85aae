// Stand-in for the GoKit tween library: the behaviour that advances every running tween once a frame.
using System.Collections.Generic;
using UnityEngine;

public class GoRunner : MonoBehaviour
{
	private List<AbstractGoTween> _tweens = new List<AbstractGoTween>();

	public void AddTween(AbstractGoTween tween)
	{
		_tweens.Add(tween);
	}

	private void Update()
	{
		// A copy, as completion handlers may start new tweens.
		foreach (AbstractGoTween tween in _tweens.ToArray())
		{
			if (tween.Advance(Time.deltaTime))
			{
				_tweens.Remove(tween);
			}
		}
	}
}
