/*
 * Draws one shared, endlessly scrolling tiled background behind the game. It holds a current strip
 * and at most one previous strip. NextBackground turns the current strip into the previous one and
 * builds a new strip. HandleUpdate runs each frame and moves any strip that has sunk one section
 * below the visible bottom up by that section. Enable must attach the container to the stage
 * before anything shows, and Reset drops both strips.
 */
using UnityEngine;

public class Background : FContainer
{
	public static int nrOfNormalBackgrounds = 10;
	public static int nrOfChallengeBackgrounds = 5;

	private static Background _instance = null;
	public static Background instance {
		get {
			if (_instance == null) {
				// Created lazily on first access, and the constructor hooks the per-frame handlers
				// at that moment.
				_instance = new Background();
			}
			return _instance;
		}
	}

	private float _offsetY = 0;

	private TiledSprite _currentBackground;
	private float _currentBackgroundStartPositionY;
	private float _currentBackgroundSectionHeight;

	private TiledSprite _previousBackground;
	private float _previousBackgroundStartPositionY;
	private float _previousBackgroundSectionHeight;

	public Background()
	{
		ListenForUpdate(HandleUpdate);
		ListenForLateUpdate(HandleLateUpdate);
	}

	public void Init()
	{

	}

	public void Enable()
	{
		// Add background to the stage if not yet done
		if (stage == null) {
			// A null stage means the container is not attached yet, so calling Enable twice does
			// not add it a second time.
			MmmFingers2Main.stageBackground.AddChild(this);
		}
	}

	public void Disable()
	{
		// Remove background from the stage
		RemoveFromContainer();
	}

	public void Reset()
	{
		if(_currentBackground != null)
		{
			_currentBackground.RemoveFromContainer();
			_currentBackground = null;
		}

		if(_previousBackground != null)
		{
			_previousBackground.RemoveFromContainer();
			_previousBackground = null;
		}

		_offsetY = 0;
	}

	public void NextBackground(int backgroundNr, float startPositionY)
	{
		float backgroundScale = 2;

		// A previous strip that has not wrapped yet is dropped, so only one is ever kept.
		if(_previousBackground != null)
		{
			_previousBackground.RemoveFromContainer();
		}
		// The old current strip keeps its position so both strips stay visible during the switch.
		_previousBackground = _currentBackground;
		_previousBackgroundStartPositionY = _currentBackgroundStartPositionY;
		_previousBackgroundSectionHeight = _currentBackgroundSectionHeight;

		FAtlasElement element = Futile.atlasManager.GetElementWithName("Background_"+backgroundNr);
		// Example: a width of 640 with 128-pixel tiles at scale 2 gives 640/256 = 2.5, truncated
		// to 2, plus 1, which is 3 tiles covering 768.
		int tilesX = (int)(Core.gameWidth / (element.sourceRect.width * backgroundScale)) + 1;
		// The extra rows keep the strip covering the screen while its bottom slides up to one
		// section below the visible edge before it wraps.
		int tilesY = (int)(Core.gameHeight / (element.sourceRect.height * backgroundScale)) + 3;

		_currentBackground = new TiledSprite(element.name, tilesX, tilesY);
		_currentBackground.scale = backgroundScale;
		_currentBackground.shader = MmmFingers2Main.instance.solidShader;
		// With anchorY at 0, y is the strip's bottom edge, which the wrap test in HandleUpdate
		// relies on.
		_currentBackground.anchorY = 0;
		_currentBackgroundStartPositionY = startPositionY;
		_currentBackground.y = _offsetY + _currentBackgroundStartPositionY;

		// One tile's scaled height, for example 128 * 2 = 256, is the wrap step, so shifting by it
		// keeps the tile pattern aligned.
		_currentBackgroundSectionHeight = _currentBackground.element.sourceRect.height * _currentBackground.scale;

		AddChild(_currentBackground);
	}


	public void HandleUpdate()
	{
		if(_currentBackground != null && _currentBackground.y < (Core.bottomVisibleY - _currentBackgroundSectionHeight))
		{
			_currentBackground.y += _currentBackgroundSectionHeight;
			_currentBackgroundStartPositionY += _currentBackgroundSectionHeight;
			// Once the new strip has wrapped, the previous one is no longer needed and is dropped.
			if (_previousBackground != null) {
				_previousBackground.RemoveFromContainer();
				_previousBackground = null;
			}
		}

		if(_previousBackground != null && _previousBackground.y < (Core.bottomVisibleY - _previousBackgroundSectionHeight))
		{
			_previousBackground.y += _previousBackgroundSectionHeight;
			_previousBackgroundStartPositionY += _previousBackgroundSectionHeight;
		}
	}

	public void HandleLateUpdate()
	{
	}
}
