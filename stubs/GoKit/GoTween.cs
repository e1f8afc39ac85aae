// Stand-in for the GoKit tween library: a tween that moves named float properties or fields of its target.
using System.Reflection;

public class GoTween : AbstractGoTween
{
	private float _duration;
	private TweenConfig _config;
	private double _elapsed;
	private bool _started;
	private float[] _startValues;
	private float[] _endValues;

	public GoTween(object target, float duration, TweenConfig config)
	{
		this.target = target;
		_duration = duration;
		_config = config;
	}

	public override bool Advance(float deltaTime)
	{
		_elapsed += deltaTime;

		if (_elapsed < _config.delay)
		{
			return false;
		}

		int count = _config.floatProps.Count;

		if (!_started)
		{
			_started = true;
			_startValues = new float[count];
			_endValues = new float[count];

			for (int i = 0; i < count; i++)
			{
				TweenConfig.FloatProp prop = _config.floatProps[i];
				_startValues[i] = GetValue(prop.name);
				_endValues[i] = prop.isRelative ? _startValues[i] + prop.endValue : prop.endValue;
			}
		}

		// Each tween runs once, forward. GoKit's iterations, loop types and time scale have no
		// counterpart here.
		double t = _duration > 0f ? (_elapsed - _config.delay) / _duration : 1.0;
		bool done = t >= 1.0;
		float eased = GoEasing.Ease(_config.easeType, done ? 1f : (float)t);

		for (int i = 0; i < count; i++)
		{
			SetValue(_config.floatProps[i].name, _startValues[i] + (_endValues[i] - _startValues[i]) * eased);
		}

		if (done && _config.onCompleteHandler != null)
		{
			_config.onCompleteHandler(this);
		}

		return done;
	}

	private float GetValue(string name)
	{
		PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);

		if (property != null)
		{
			// Only float members work here, while GoKit's own property types also tween vectors,
			// colours and more.
			return (float)property.GetValue(target, null);
		}

		return (float)target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance).GetValue(target);
	}

	private void SetValue(string name, float value)
	{
		PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);

		if (property != null)
		{
			property.SetValue(target, value, null);
			return;
		}

		target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance).SetValue(target, value);
	}
}
