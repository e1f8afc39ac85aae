/*
 * Draws an additive ring that grows with an ease-out from radius 0 to radiusEnd and fades as
 * progress goes from 0 to 1, then flags itself obsolete. Reset must run before each reuse.
 */
using UnityEngine;

public class Blast : Circle
{
	public float progress;
	public bool obsolete;
	public float radiusEnd;
	public float speed;

	private float _baseAlphaFlash = 0.5f;

	public Blast() : base("Blank", 0, 20, 60)
	{
		shader = FShader.Additive;
	}

	public void Reset()
	{
		obsolete = false;
		progress = 0;
		radius = 0;
		radiusEnd = 0;
		speed = 2;
	}

	public void Update(float time)
	{
		progress += (time*speed);
		// Alpha falls linearly: 0.5 at progress 0, 0.25 at 0.5 and 0 at 1.
		alpha = _baseAlphaFlash-(progress*_baseAlphaFlash);

		radius = NMMath.Lerp_ease(0, radiusEnd, progress, EaseMethods.easeMethodOutCubic);

		if(progress > 1)
		{
			obsolete = true;
		}
	}
}
