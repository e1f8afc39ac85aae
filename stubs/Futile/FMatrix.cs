// Stands in for Futile's FMatrix: a 2D affine matrix (x' = a*x + c*y + tx, y' = b*x + d*y + ty).
using UnityEngine;

public class FMatrix
{
	public float a = 1;
	public float b = 0;
	public float c = 0;
	public float d = 1;
	public float tx = 0;
	public float ty = 0;

	// Scale first, then rotate counter-clockwise by rotationInRadians, then translate.
	public void SetScaleThenRotate(float x, float y, float scaleX, float scaleY, float rotationInRadians)
	{
		float sin = Mathf.Sin(rotationInRadians);
		float cos = Mathf.Cos(rotationInRadians);
		a = scaleX * cos;
		b = scaleX * sin;
		c = -scaleY * sin;
		d = scaleY * cos;
		tx = x;
		ty = y;
	}

	public void CopyValues(FMatrix other)
	{
		a = other.a;
		b = other.b;
		c = other.c;
		d = other.d;
		tx = other.tx;
		ty = other.ty;
	}

	// This matrix becomes "apply this, then parent".
	public void Concat(FMatrix parent)
	{
		float na = parent.a * a + parent.c * b;
		float nb = parent.b * a + parent.d * b;
		float nc = parent.a * c + parent.c * d;
		float nd = parent.b * c + parent.d * d;
		float ntx = parent.a * tx + parent.c * ty + parent.tx;
		float nty = parent.b * tx + parent.d * ty + parent.ty;
		a = na;
		b = nb;
		c = nc;
		d = nd;
		tx = ntx;
		ty = nty;
	}

	public void Invert()
	{
		float det = a * d - b * c;
		float na = d / det;
		float nb = -b / det;
		float nc = -c / det;
		float nd = a / det;
		float ntx = (c * ty - d * tx) / det;
		float nty = (b * tx - a * ty) / det;
		a = na;
		b = nb;
		c = nc;
		d = nd;
		tx = ntx;
		ty = nty;
	}

	public Vector2 GetNewTransformedVector(Vector2 vector)
	{
		return new Vector2(a * vector.x + c * vector.y + tx, b * vector.x + d * vector.y + ty);
	}

	public void ApplyVector3FromLocalVector2(ref Vector3 outVector, Vector2 localVector, float z)
	{
		outVector.x = a * localVector.x + c * localVector.y + tx;
		outVector.y = b * localVector.x + d * localVector.y + ty;
		outVector.z = z;
	}

	// Counter-clockwise angle in radians of the matrix's x axis.
	public float GetRotation()
	{
		return Mathf.Atan2(b, a);
	}
}
