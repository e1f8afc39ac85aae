using UnityEngine;

public enum EaseMethods
{
	easeMethodLinear,
	easeMethodFixed,
	easeMethodInQuad,
	easeMethodOutQuad,
	easeMethodInOutQuad,
	easeMethodInCubic,
	easeMethodOutCubic,
	easeMethodInOutCubic,
	easeMethodInQuart,
	easeMethodOutQuart,
	easeMethodInOutQuart,
	easeMethodInQuint,
	easeMethodOutQuint,
	easeMethodInOutQuint,
	easeMethodInSine,
	easeMethodOutSine,
	easeMethodInOutSine,
	easeMethodInExpo,
	easeMethodOutExpo,
	easeMethodInOutExpo,
	easeMethodInCirc,
	easeMethodOutCirc,
	easeMethodInOutCirc,
	easeMethodInElastic,
	easeMethodOutElastic,
	easeMethodInBack,
	easeMethodOutBack,
	easeMethodInOutBack,
	easeMethodOutBounce
}

/// <summary>
/// Math helpers for hashing noise, interpolation, easing curves, geometry, colour and wrapping.
/// </summary>
public class NMMath
{
    public const float HALF_PI = Mathf.PI * 0.5f;
    public const float PI = Mathf.PI;

    public NMMath()
    {
    }

    /// <summary>
    /// Integer hash noise, with a result between roughly -1 and 1 that is the same for the same x.
    /// The int arithmetic is meant to overflow and wrap around.
    /// </summary>
    public static float noise(int x)
    {
        x = (x << 13) ^ x;
        return (float)(1.0 - ((x * (x * x * 15731 + 789221) + 1376312589) & 0x7fffffff) / 1073741824.0f);
    }

    /// <summary>
    /// Same hash as noise, folded to the range 0 to 1.
    /// </summary>
    public static float noiseAbs(int x)
    {
        x = (x << 13) ^ x;
        return Mathf.Abs((float)(1.0 - ((x * (x * x * 15731 + 789221) + 1376312589) & 0x7fffffff) / 1073741824.0f));
    }

    public static float Lerp(float a, float b, float t)
    {
        return a + t * (b - a);
    }

	/// <summary>
	/// Maps t through the chosen easing curve before interpolating. An unlisted method falls
	/// through to a plain linear interpolation.
	/// </summary>
	public static float Lerp_ease(float a, float b, float t, EaseMethods method)
	{
		float et = t;

		switch (method)
		{
		case EaseMethods.easeMethodFixed:
			et = EaseFixed (et);
			break;
		case EaseMethods.easeMethodInQuad:
			et = EaseInQuad (et);
			break;
		case EaseMethods.easeMethodOutQuad:
			et = EaseOutQuad (et);
			break;
		case EaseMethods.easeMethodInOutQuad:
			et = EaseInOutQuad (et);
			break;
		case EaseMethods.easeMethodInCubic:
			et = EaseInCubic (et);
			break;
		case EaseMethods.easeMethodOutCubic:
			et = EaseOutCubic (et);
			break;
		case EaseMethods.easeMethodInOutCubic:
			et = EaseInOutCubic (et);
			break;
		case EaseMethods.easeMethodInQuart:
			et = EaseInQuart (et);
			break;
		case EaseMethods.easeMethodOutQuart:
			et = EaseOutQuart (et);
			break;
		case EaseMethods.easeMethodInOutQuart:
			et = EaseInOutQuart (et);
			break;
		case EaseMethods.easeMethodInQuint:
			et = EaseInQuint (et);
			break;
		case EaseMethods.easeMethodOutQuint:
			et = EaseOutQuint (et);
			break;
		case EaseMethods.easeMethodInOutQuint:
			et = EaseInOutQuint (et);
			break;
		case EaseMethods.easeMethodInSine:
			et = EaseInSine (et);
			break;
		case EaseMethods.easeMethodOutSine:
			et = EaseOutSine (et);
			break;
		case EaseMethods.easeMethodInOutSine:
			et = EaseInOutSine (et);
			break;
		case EaseMethods.easeMethodInExpo:
			et = EaseInExpo (et);
			break;
		case EaseMethods.easeMethodOutExpo:
			et = EaseOutExpo (et);
			break;
		case EaseMethods.easeMethodInOutExpo:
			et = EaseInOutExpo (et);
			break;
		case EaseMethods.easeMethodInCirc:
			et = EaseInCirc (et);
			break;
		case EaseMethods.easeMethodOutCirc:
			et = EaseOutCirc (et);
			break;
		case EaseMethods.easeMethodInOutCirc:
			et = EaseInOutCirc (et);
			break;
		case EaseMethods.easeMethodInElastic:
			et = EaseInElastic (et);
			break;
		case EaseMethods.easeMethodOutElastic:
			et = EaseOutElastic (et);
			break;
		case EaseMethods.easeMethodInBack:
			et = EaseInBack (et);
			break;
		case EaseMethods.easeMethodOutBack:
			et = EaseOutBack (et);
			break;
		case EaseMethods.easeMethodInOutBack:
			et = EaseInOutBack (et);
			break;
		case EaseMethods.easeMethodOutBounce:
			et = EaseOutBounce (et);
			break;
		}

		return NMMath.Lerp (a, b, et);
	}

	/// <summary>
	/// Clamps t to [0,1] first. Elastic and back curves can still overshoot a and b.
	/// </summary>
	public static float Lerp_clamp_ease(float a, float b, float t, EaseMethods method)
	{
		return NMMath.Lerp_ease (a, b, Mathf.Clamp01(t), method);
	}

    public static float calcDistance(float x1, float y1, float x2, float y2)
    {
        float dx = x1 - x2;
        float dy = y1 - y2;

        return Mathf.Sqrt(dx * dx + dy * dy);
    }

    public static float calcSquaredDistance(float x1, float y1, float x2, float y2)
    {
        float dx = x1 - x2;
        float dy = y1 - y2;

        return dx * dx + dy * dy;
    }

    public static bool CirclesIntersect(float cx1, float cy1, float cr1, float cx2, float cy2, float cr2)
    {
        float dx = cx2 - cx1;
        float dy = cy2 - cy1;
        float rr = cr1 + cr2;

        return (dx * dx + dy * dy) < (rr * rr);
    }

    /// <summary>
    /// Returns the centre of the circle through three points, or Vector2.zero when they lie on one
    /// line (d is 0). The caller cannot tell that result from a real centre at the origin.
    /// </summary>
    public static Vector2 CalcCircleCenter(Vector2 a, Vector2 b, Vector2 c)
    {
        float ax = a.x;
        float ay = a.y;
        float bx = b.x;
        float by = b.y;
        float cx = c.x;
        float cy = c.y;

        float dx_ab = bx - ax;
        float dy_ab = by - ay;
        float dx_ac = cx - ax;
        float dy_ac = cy - ay;
        float z_ab = (dx_ab * (ax + bx)) + (dy_ab * (ay + by));
        float z_ac = (dx_ac * (ax + cx)) + (dy_ac * (ay + cy));
        float d = 2 * (dx_ab * (cy - by) - dy_ab * (cx - bx));

        if (d == 0)
        {
            return Vector2.zero;
        }

        float x = (((dy_ac * z_ab) - (dy_ab * z_ac)) / d);
        float y = (((dx_ab * z_ac) - (dx_ac * z_ab)) / d);

        return new Vector2(x, y);
    }

    /// <summary>
    /// Finds the point of the rectangle nearest the centre; the shapes overlap when that point lies
    /// strictly inside the radius. A centre inside the rectangle gives distance 0.
    /// </summary>
    public static bool RectAndCircleIntersect(Rect rect, Vector2 circle, float radius)
    {
        float closestX = Mathf.Clamp(circle.x, rect.xMin, rect.xMax);
        float closestY = Mathf.Clamp(circle.y, rect.yMin, rect.yMax);

        float dx = circle.x - closestX;
        float dy = circle.y - closestY;

        float squaredDistToCircle = (dx * dx) + (dy * dy);

        return squaredDistToCircle < (radius * radius);
    }

    public static bool RectAndCircleIntersect(float xMin, float xMax, float yMin, float yMax, float cx, float cy, float radius)
    {
        float closestX = Mathf.Clamp(cx, xMin, xMax);
        float closestY = Mathf.Clamp(cy, yMin, yMax);

        float dx = cx - closestX;
        float dy = cy - closestY;

        float squaredDistToCircle = (dx * dx) + (dy * dy);

        return squaredDistToCircle < (radius * radius);
    }

    public static float DegreesToRadians(float angle)
    {
        return (angle / 180.0f) * PI;
    }

    public static float RadiansToDegrees(float angle)
    {
        return (angle / PI) * 180.0f;
    }

    public static float NormaliseDegrees(float angle)
    {
        // Brings any angle into 0 to 360; -90 becomes 270.
        return RXMath.Mod(angle, 360f);
    }

    public static float CalcAngleFromVector(Vector2 v)
    {
        // The result is in radians, between -PI and PI, with the y argument first.
        return Mathf.Atan2(v.y, v.x);
    }

    /* Smooth step function : accepted input range = [0,1] */

    public static float S_curve(float t)
    {
        return (3.0f - 2.0f * t) * (t * t);
    }

    /* Sine function : accepted input range = [0,1] */

    public static float C_curve(float t)
    {
        return (Mathf.Sin(t * NMMath.PI));
    }

    /* Sigmoid-like function : input range = [0,1], output range = [~0,~1] */

    public static float Sig_curve(float t)
    {
        // Despite the comment, 1 gives 2/(1+e^-5) - 1, about 0.987, and 0 gives exactly 0.
        return (2.0f / (1.0f + Mathf.Exp(-5.0f * t)) - 1.0f);
    }

    /// <summary>
    /// Moves currentValue toward destValue by speed each call and never overshoots it. speed is
    /// assumed to be positive.
    /// </summary>
    public static float Merge(float currentValue, float destValue, float speed)
    {
        if (currentValue == destValue)
        {
            return currentValue;
        }
        else if (currentValue < destValue)
        {
            currentValue += speed;

            if (currentValue > destValue)
            {
                currentValue = destValue;
            }
        }
        else
        {
            currentValue -= speed;

            if (currentValue < destValue)
            {
                currentValue = destValue;
            }
        }

        return currentValue;
    }

	// fixed - always stays at the start value
	public static float EaseFixed(float x)
	{
		return 0.0f;
	}

	// quadratic easing in - accelerating from zero velocity
	public static float EaseInQuad(float x)
	{
		return x*x;
	}

	// quadratic easing out - decelerating to zero velocity
	public static float EaseOutQuad(float x)
	{
		return -x*(x-2.0f);
	}

	// quadratic easing in/out - acceleration until halfway, then deceleration
	public static float EaseInOutQuad(float x)
	{
		float t = x*2.0f;

		if (t < 1.0f)
		{
			return 0.5f * t * t;
		}

		return -0.5f * ((t-1.0f)*(t-3.0f) - 1.0f);
	}

	// cubic easing in - accelerating from zero velocity
	public static float EaseInCubic(float x)
	{
		return x*x*x;
	}

	// cubic easing out - decelerating to zero velocity
	public static float EaseOutCubic(float x)
	{
		float t = x-1.0f;

		return t*t*t + 1.0f;
	}

	// cubic easing in/out - acceleration until halfway, then deceleration
	public static float EaseInOutCubic(float x)
	{
		float t = x*2.0f;

		if (t < 1.0f)
		{
			return 0.5f * t * t * t;
		}

		t -= 2.0f;

		return 0.5f * (t * t * t + 2.0f);
	}

	// quartic easing in - accelerating from zero velocity
	public static float EaseInQuart(float x)
	{
		return x*x*x*x;
	}

	// quartic easing out - decelerating to zero velocity
	public static float EaseOutQuart(float x)
	{
		float t = x-1.0f;

		return -(t*t*t*t - 1.0f);
	}

	// quartic easing in/out - acceleration until halfway, then deceleration
	public static float EaseInOutQuart(float x)
	{
		float t = x*2.0f;

		if (t < 1.0f)
		{
			return 0.5f * t * t * t * t;
		}

		t -= 2.0f;

		return -0.5f * (t * t * t * t - 2.0f);
	}

	// quintic easing in - accelerating from zero velocity
	public static float EaseInQuint(float x)
	{
		return x*x*x*x*x;
	}

	// quintic easing out - decelerating to zero velocity
	public static float EaseOutQuint(float x)
	{
		float t = x-1.0f;

		return t*t*t*t*t + 1.0f;
	}

	// quintic easing in/out - acceleration until halfway, then deceleration
	public static float EaseInOutQuint(float x)
	{
		float t = x*2.0f;

		if (t < 1.0f)
		{
			return 0.5f * t * t * t * t * t;
		}
		
		t -= 2.0f;

		return 0.5f * (t * t * t * t * t + 2.0f);
	}

	// sinusoidal easing in - accelerating from zero velocity
	public static float EaseInSine(float x)
	{
		return -Mathf.Cos(x * PI * 0.5f) + 1;
	}

	// sinusoidal easing out - decelerating to zero velocity
	public static float EaseOutSine(float x)
	{
		return Mathf.Sin(x * PI * 0.5f);
	}

	// sinusoidal easing in/out - accelerating until halfway, then decelerating
	public static float EaseInOutSine(float x)
	{
		return -0.5f * (Mathf.Cos(PI * x) - 1);
	}

	// exponential easing in - accelerating from zero velocity
	public static float EaseInExpo(float x)
	{
		// This curve does not start exactly at 0; for x = 0 it gives 2^-10, about 0.001.
		return Mathf.Pow(2.0f, 10.0f * (x - 1.0f));
	}

	// exponential easing out - decelerating to zero velocity
	public static float EaseOutExpo(float x)
	{
		return -Mathf.Pow(2.0f, -10.0f * x) + 1.0f;
	}

	// exponential easing in/out - accelerating until halfway, then decelerating
	public static float EaseInOutExpo(float x)
	{
		float t = x*2.0f;

		if (t < 1.0f)
		{
			return 0.5f * Mathf.Pow(2.0f, 10.0f * (t - 1.0f));
		}

		t = t - 1.0f;

		return 0.5f * (-Mathf.Pow(2.0f, -10.0f * t) + 2.0f);
	}

	// circular easing in - accelerating from zero velocity
	public static float EaseInCirc(float x)
	{
		return -(Mathf.Sqrt(1f - x * x)) + 1;
	}

	// circular easing out - decelerating to zero velocity
	public static float EaseOutCirc(float x)
	{
		return Mathf.Sqrt(1f - (x - 1f) * (x - 1f));
	}

	// circular easing in/out - acceleration until halfway, then deceleration
	public static float EaseInOutCirc(float x)
	{
		float t = x*2.0f;

		if (t < 1.0f)
		{
			return -0.5f * (Mathf.Sqrt(1f - t * t) - 1f);
		}
		
		t -= 2.0f;
		
		return 0.5f * (Mathf.Sqrt(1.0f - t * t) + 1f);
	}

	// elastic easing in - accelerating and spinning from zero velocity
	public static float EaseInElastic(float x)
	{
		const float p = 0.3f;
		// This is p/(2*PI) * asin(1), a quarter of the period, so the sine is in phase at the
		// ends.
		const float s = 0.075000174f;
		float t = x-1.0f;

		return -(Mathf.Pow(2,10*t)*Mathf.Sin((t - s)* (2.0f*PI)/p));
	}

	// elastic easing out - decelerating and spinning to zero velocity
	public static float EaseOutElastic(float x)
	{
		const float p = 0.3f;
		const float s = 0.075000174f;

		return Mathf.Pow(2,-10.0f*x) * Mathf.Sin((x - s)* (2.0f*PI)/p) + 1.0f;
	}

	// back easing in - backtracking slightly, then reversing direction and moving to target
	public static float EaseInBack(float x)
	{
		const float s = 1.70158f;

		return x * x * ((s+1.0f) * x - s);
	}

	// back easing out - moving towards target, overshooting it slightly, then reversing and coming back to target
	public static float EaseOutBack(float x)
	{
		const float s = 1.70158f;
		float t = x - 1.0f;

		return t * t * ((s+1.0f) * t + s) + 1.0f;
	}
	
	// back easing in/out - backtracking slightly, then reversing direction and moving to target,
	// then overshooting target, reversing, and finally coming back to target
	public static float EaseInOutBack(float x)
	{
		// Back curve constant 1.70158 times 1.525, so the in/out overshoot matches the
		// single-sided curves.
		const float s = 2.5949f;

		float t = x*2.0f;

		if(t < 1.0f)
		{
			return 0.5f * (t * t * ((s+1.0f) * t - s));
		}

		t -= 2.0f;

		return 0.5f * (t * t * ((s+1.0f) * t + s)) + 1.0f;
	}

	// bounce easing out - accelerating from zero velocity
	public static float EaseOutBounce(float x)
	{
		// Four parabolic arcs, split at 1/2.75, 2/2.75 and 2.5/2.75, each reaching 1 at its peak.
		// Example: x = 1 gives 7.5625*(0.125/2.75)^2 + 0.984375, which is 1.
		if (x < (1.0f/2.75f))
		{
			return 7.5625f * x * x;
		}
		else if (x < (2.0f/2.75f))
		{
			x -= (1.5f/2.75f);

			return 7.5625f * x * x + .75f;
		}
		else if (x < (2.5f/2.75f))
		{
			x -= (2.25f/2.75f);

			return 7.5625f * x * x + .9375f;
		}
		else 
		{
			x -= (2.625f/2.75f);

			return 7.5625f * x * x + .984375f;
		}
	}

    /// <summary>
    /// Splits an RGB value of the form 0xRRGGBB into channels from 0 to 1; alpha is always 1. Bits
    /// above 24 leak into red.
    /// </summary>
    public static Color GetColorFromHex(uint hex)
    {
        uint red = hex >> 16;
        uint green = (hex - (red << 16)) >> 8;
        uint blue = (hex - (red << 16) - (green << 8));

        return new UnityEngine.Color(((float)red) / 255.0f, ((float)green) / 255.0f, ((float)blue) / 255.0f);
    }

    public static Color MixColors(uint hex1, uint hex2, float progress)
    {
        Color col1 = GetColorFromHex(hex1);
        Color col2 = GetColorFromHex(hex2);

        return Color.Lerp(col1, col2, progress);
    }

    // return true if the two lines are intersecting, false if they are
    // not intersecting
    public static bool LinesIntersect(float line1xb, float line1yb, float line1xe, float line1ye, float line2xb, float line2yb, float line2xe, float line2ye)
    {
        // den is the cross product of the two directions; when it is zero the lines are parallel
        // or the same line.
        float den = ((line2ye - line2yb) * (line1xe - line1xb) - (line2xe - line2xb) * (line1ye - line1yb));
        float num1 = ((line2xe - line2xb) * (line1yb - line2yb) - (line2ye - line2yb) * (line1xb - line2xb));
        float num2 = ((line1xe - line1xb) * (line1yb - line2yb) - (line1ye - line1yb) * (line1xb - line2xb));

        // The lines are the same ?
        if (den == 0)
        {
            // Collinear segments count as intersecting even when they don't overlap.
            if (num1 == 0 && num2 == 0)
                return true; // are the same
            else
                return false; // parallel, are different
        }

        // divide by den to get the ratios
        float t1, t2;

        t1 = num1 / den;
        t2 = num2 / den;

        // t must be between [0,1] to be true
        if (t1 >= 0 && t1 <= 1 && t2 >= 0 && t2 <= 1)
            return true;
        else
            return false;
    }

    public static bool LinesIntersect(Vector2 line1b, Vector2 line1e, Vector2 line2b, Vector2 line2e)
    {
        return LinesIntersect(line1b.x, line1b.y, line1e.x, line1e.y, line2b.x, line2b.y, line2e.x, line2e.y);
    }

    public static bool LineAndCircleIntersect(Vector2 p1, Vector2 p2, Vector2 pc, float radius)
    {
        float a, b, c;
        Vector2 dp = pc - p1;
        Vector2 dl = p2 - p1;

        a = Vector2.Dot(dl, dl);
        b = Vector2.Dot(dp, dl);

        // Divides by zero when p1 equals p2. The projection is clamped so the test is against the
        // segment, not the infinite line.
        float t = b / a;

        if (t < 0)
            t = 0;
        else if (t > 1)
            t = 1;

        Vector2 closestPoint = dl * t + p1;
        Vector2 distanceToCircle = closestPoint - pc;

        c = Vector2.Dot(distanceToCircle, distanceToCircle);

        return c <= radius * radius;
    }

    /// <summary>
    /// The large offset makes negative inputs wrap to a positive value: Wrap(-1, 10) gives 9. An
    /// input below -range*1000000 can still come out negative, and a large range overflows the
    /// offset in int.
    /// </summary>
    public static int Wrap(int input, int range)
    {
        return (input + (range * 1000000)) % (range);
    }

    public static float Wrap(float input, float range)
    {
        return ((input % range) + range) % range;
    }
}
