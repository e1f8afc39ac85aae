/*
 * Builds the monster's lower jaw as a vertical stack: a jaw sprite scaled to the given width, and
 * a green fill that reaches down to the screen bottom. It also holds spot and tongue sprites. Lick
 * starts a tongue sweep, and Update, fed elapsed time, moves the tongue and throws up to three
 * drops until the sweep ends.
 */
using System;
using UnityEngine;

public class JawBottom : FSpacer
{
	private float _topHeight;
	private FSprite _tongue;
	private bool _licking;
	private float _lickProgress;
	
	private float _tongueStartX;
	private float _tongueEndX;
	private float _tongueStartY;
	private float _tongueEndY;
	private float _tongueRotationStart;
	private float _tongueRotationEnd;
	
	private int _dropLicksLeft;
	
	public JawBottom(float width) : base(FSpacerType.Vertical, false)
	{
		// This is the distance from the screen bottom up to the mouth line. For example, a mouth
		// at 100 with halfHeight 384 gives 484.
		float heightOffset = Core.monsterMouthY - (-Futile.screen.halfHeight);
		
		_tongue = new FSprite("Menu_Monsters/Tongue");
		_tongue.anchorY = 0;
		AddStaticChild(_tongue);
		
		FSprite jawBottom = new FSprite("Menu_Monsters/Jaw_Bottom");
		jawBottom.scale = width / jawBottom.width;
		_topHeight = jawBottom.height;
		AddChild(jawBottom);
		
		FSprite mouthBottom = new FSprite("Blank");
		mouthBottom.color = RXColor.GetColorFromHex(0xa3db30);
		mouthBottom.width = jawBottom.width;
		// The fill covers the rest of that distance below the jaw, plus 10 of overlap. The Max
		// keeps the height at zero when the jaw alone is taller than the offset.
		mouthBottom.height = Mathf.Max(heightOffset - jawBottom.height + 10, 0);
		AddChild(mouthBottom);
		
		// Layout must run before the spots are placed, because their y is read from the positioned
		// jawBottom.y.
		UpdatePositions();
		
		FSprite jawBottomSpots = new FSprite("Menu_Monsters/Jaw_Bottom_Spots");
		jawBottomSpots.anchorX = 0;
		jawBottomSpots.anchorY = 1;
		jawBottomSpots.x = 0;
		jawBottomSpots.y = jawBottom.y - jawBottom.height * 0.5f;
		
		AddStaticChild(jawBottomSpots);
		
		// The tongue starts hidden at -0.7 of the width, tilted -20. Update carries it to +0.7 of
		// the width, tilted +20.
		_tongue.x = -width * 0.7f;
		_tongue.y = height * 0.5f - jawBottom.height - 50;
		_tongue.isVisible = false;
		
		_tongueStartX = _tongue.x;
		_tongueEndX = width * 0.7f;
		_tongueStartY = _tongue.y;
		_tongueEndY = height * 0.5f - jawBottom.height * 0.6f;
		_tongueRotationStart = -20;
		_tongueRotationEnd = 20;
		
		_tongue.rotation = _tongueRotationStart;
	}
	
	public float topHeight
	{
		get
		{
			return _topHeight;
		}
	}
	
	public bool licking
	{
		get
		{
			return _licking;
		}
	}
	
	public void Lick()
	{
		// A call made during a lick is ignored, so the sounds and drops do not restart.
		if (!_licking)
		{
			_licking = true;
			_lickProgress = 0;
			_tongue.isVisible = true;
			
			_tongue.x = _tongueStartX;
			_tongue.y = _tongueStartY;
			_tongue.rotation = _tongueRotationStart;
			
			_dropLicksLeft = 3;
			
			SoundPlayer.instance.PlaySoundDelayed("Lick", 0.1f);
			SoundPlayer.instance.PlaySoundDelayed("Swallow", 1);
		}
	}
	
	public void Update(float time)
	{
		if (_licking)
		{
			// At a rate of 1.5, the lick ends once the passed-in time adds up to about 0.67.
			_lickProgress += time * 1.5f;
			
			_tongue.x = NMMath.Lerp_clamp_ease(_tongueStartX, _tongueEndX, _lickProgress, EaseMethods.easeMethodInOutSine);
			// Only x clamps its progress. On the last frame, y and rotation may overshoot slightly
			// before the tongue hides.
			_tongue.y = NMMath.Lerp(_tongueStartY, _tongueEndY, NMMath.C_curve(_lickProgress));
			_tongue.rotation = NMMath.Lerp(_tongueRotationStart, _tongueRotationEnd, _lickProgress);
			
			// Each call has a 10% chance to spawn a drop, so the number of drops depends on how
			// many calls happen, up to three per lick.
			if (_dropLicksLeft > 0 && NMRandom.Int(100) < 10)
			{
				_dropLicksLeft--;
				
				DropLick d = new DropLick();
				d.x = _tongue.x;
				d.y = _tongue.y;
				
				// The drop flies along the tongue's angle plus or minus 0.3 radians. Sin feeds x
				// and Cos feeds y, so an angle of zero sends it straight along +y.
				float angle = NMMath.DegreesToRadians(_tongue.rotation);
				angle += NMRandom.Range(-0.3f, 0.3f);
				float velo = NMRandom.Range(200,400);
				d.Move(Mathf.Sin(angle) * velo, Mathf.Cos(angle) * velo, 0, 0);
				AddChild(d);
			}
			
			if (_lickProgress >= 1)
			{
				_licking = false;
				_tongue.isVisible = false;
			}
		}
	}
}
