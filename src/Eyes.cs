using UnityEngine;

/// <summary>
/// The eyes of an obstacle monster: whites, pupils that look toward a point, shines, lids that
/// close for a moment when it blinks, and the fixed parts on top. BlinkOn/BlinkOff flash all of it
/// solid together with the monster's body.
/// </summary>
public class Eyes : FContainer
{
	private const float BLINK_DURATION = 0.15f;

	public float nextBlinkTime;

	private FSprite _fixed;
	private FSprite _eyes;
	private FSprite _pupils;
	private FSprite _shines;
	private FSprite _lids;

	private float _pupilRangeX;
	private float _pupilRangeY;
	private float _blinkTimeLeft;

	/// <summary>
	/// The pupils move at most pupilRangeX across and pupilRangeY up or down from the centre.
	/// </summary>
	public Eyes(string fixedElement, string eyesElement, string pupilsElement, string shinesElement, string lidsElement, float pupilRangeX, float pupilRangeY)
	{
		_pupilRangeX = pupilRangeX;
		_pupilRangeY = pupilRangeY;

		_eyes = new FSprite(eyesElement);
		AddChild(_eyes);

		_pupils = new FSprite(pupilsElement);
		AddChild(_pupils);

		_shines = new FSprite(shinesElement);
		AddChild(_shines);

		_lids = new FSprite(lidsElement);
		_lids.isVisible = false;
		AddChild(_lids);

		_fixed = new FSprite(fixedElement);
		AddChild(_fixed);

		nextBlinkTime = NMRandom.Range(1.0f, 4.0f);

		ListenForUpdate(Update);
	}

	public void Update()
	{
		if (_blinkTimeLeft > 0.0f)
		{
			_blinkTimeLeft -= Core.monsterTime;
			if (_blinkTimeLeft <= 0.0f)
			{
				_lids.isVisible = false;
			}
		}
		else
		{
			nextBlinkTime -= Core.monsterTime;
			if (nextBlinkTime <= 0.0f)
			{
				_lids.isVisible = true;
				_blinkTimeLeft = BLINK_DURATION;
				nextBlinkTime = NMRandom.Range(2.0f, 5.0f);
			}
		}
	}

	public void BlinkOn()
	{
		SetShader(FShader.SolidColored);
	}

	public void BlinkOff()
	{
		SetShader(FShader.Basic);
	}

	/// <summary>
	/// Turns the pupils toward a point given in the coordinates of the stage.
	/// </summary>
	public void LookAt(float x, float y)
	{
		Vector2 direction = StageToLocal(new Vector2(x, y));
		if (direction.magnitude < 1.0f)
		{
			_pupils.x = 0.0f;
			_pupils.y = 0.0f;
			return;
		}
		direction.Normalize();
		_pupils.x = direction.x * _pupilRangeX;
		_pupils.y = direction.y * _pupilRangeY;
	}

	private void SetShader(FShader shader)
	{
		_fixed.shader = shader;
		_eyes.shader = shader;
		_pupils.shader = shader;
		_shines.shader = shader;
		_lids.shader = shader;
	}
}
