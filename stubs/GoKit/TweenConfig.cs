// Stand-in for the GoKit tween library: the settings of one tween (properties, delay, ease, completion handler).
using System;
using System.Collections.Generic;

public class TweenConfig
{
	public class FloatProp
	{
		public string name;
		public float endValue;
		public bool isRelative;
	}

	public List<FloatProp> floatProps = new List<FloatProp>();
	public float delay;
	public EaseType easeType = EaseType.Linear;
	public Action<AbstractGoTween> onCompleteHandler;

	public TweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		floatProps.Add(new FloatProp { name = propertyName, endValue = endValue, isRelative = isRelative });
		return this;
	}

	public TweenConfig setDelay(float seconds)
	{
		delay = seconds;
		return this;
	}

	public TweenConfig setEaseType(EaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public TweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}
}
