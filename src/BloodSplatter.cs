/*
 * Draws a splatter sprite that scales from startSize to endSize, then slowly fades. Once it has
 * scrolled below the visible bottom it is flagged obsolete. Finish skips the growth phase.
 */
using UnityEngine;

public class BloodSplatter : FSprite
{
	public float startSize;
	public float endSize;

	private float _progress;
	public bool obsolete;

	private int _type;

	public BloodSplatter(string elementName) : base(elementName)
	{
	}

	public void Reset()
	{
		alpha = 0.7f;
		_progress = 0;
		startSize = 2;
		endSize = 2.2f;
		obsolete = false;
	}

	public void Finish()
	{
		_progress = 1;
		scale = endSize;
	}

	public void Update(float time)
	{
		
		if(_progress < 1)
		{
			// Time is doubled, so growth ends after 0.5 units of total time. The clamp makes the
			// last step land exactly on endSize.
			_progress += (time * 2);
			
			_progress = Mathf.Clamp01(_progress);
			
			scale = NMMath.Lerp(startSize, endSize, _progress);
		}
		else
		{
			alpha -= (0.01f * time);
		}
		
                if (y + height * 0.5f < Core.bottomVisibleY)
                {
                        obsolete = true;
                }
        }

 	public int type { get { return _type; } set { _type = value; SetElementByName("Splatter"+type); } }
}
