using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Diamond balance at the top of the screen (on stageTransition). The bar keeps its place; only its
/// content slides in and out. Collected diamonds fly to its icon as DiamondDummies and are counted
/// on the label when they arrive.
/// </summary>
public class DiamondBar : FContainer
{
	private static DiamondBar _instance;

	public bool autoUpdateBalance = true;

	private FContainer _bar;
	private FSliceSprite _background;
	private FSprite _icon;
	private NMLabel _label;
	private float _iconWidth;
	private float _iconHeight;

	private float _hiddenY;
	private float _progress;
	private float _progressDest;
	private float _showTime;
	private float _delay;

	private int _displayedBalance;
	private float _bumpProgress = 1.0f;

	private List<DiamondDummy> _flyingDummies = new List<DiamondDummy>();
	private List<DiamondDummy> _arrivedDummies = new List<DiamondDummy>();
	private ObjectPool<DiamondDummy> _dummyPool = new ObjectPool<DiamondDummy>(() => new DiamondDummy());

	public static DiamondBar instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new DiamondBar();
			}
			return _instance;
		}
	}

	private DiamondBar()
	{
		_bar = new FContainer();
		AddChild(_bar);

		_background = new FSliceSprite("Bar", 10.0f, 10.0f, 10.0f, 10.0f, 10.0f, 10.0f);
		_background.alpha = 0.2f;
		_bar.AddChild(_background);

		// The same size a flying diamond shrinks to when it arrives.
		_icon = new FSprite("Diamond");
		_icon.scale = 0.35f;
		_iconWidth = _icon.width;
		_iconHeight = _icon.height;
		_bar.AddChild(_icon);

		_displayedBalance = Stats.instance.diamondsBalance;
		_label = new NMLabel(Defines.font, _displayedBalance.ToString(), Defines.textFontSize);
		_label.color = Defines.textColor;
		_bar.AddChild(_label);

		Layout();

		// The bar itself stays at its shown place (the score board is placed below it); hidden,
		// the content sits above the screen.
		x = 0.0f;
		y = Futile.screen.halfHeight - _background.height * 0.5f - Defines.GUI_SPACING * 2.0f;
		_hiddenY = _background.height + Defines.GUI_SPACING * 4.0f;
		_bar.y = _hiddenY;

		UpdateCollectPoint();

		ListenForUpdate(Update);
	}

	public float height
	{
		get
		{
			return _background.height;
		}
	}

	/// <summary>
	/// Slides the bar in after delay seconds and keeps it shown for showTime seconds. A bar that is
	/// already shown stays shown while the delay runs.
	/// </summary>
	public void ShowDiamond(float showTime, float delay)
	{
		_showTime = showTime;
		_delay = delay;
	}

	public void HideDiamond()
	{
		_showTime = 0.0f;
		_delay = 0.0f;
		_progressDest = 0.0f;
	}

	/// <summary>
	/// Counts a bitten diamond and sends a copy of it from its place on screen to the icon.
	/// </summary>
	public void DiamondCollected(Diamond diamond)
	{
		Stats.instance.diamondsBalance++;
		Stats.instance.diamondsCollectedGame++;
		Stats.instance.diamondsCollectedTotal++;

		// World point to screen point: the game stage is scaled by gameScale and its camera
		// follows the scroll offset.
		Vector2 worldPos = diamond.LocalToStage(Vector2.zero);
		float screenX = worldPos.x * Core.gameScale;
		float screenY = worldPos.y * Core.gameScale + Core.offset.y * Core.gameScaleInv;

		DiamondDummy dummy = _dummyPool.GetObject();
		dummy.Reset(screenX, screenY, diamond.GetShadowRotation());
		MmmFingers2Main.stageTransition.AddChild(dummy);
		_flyingDummies.Add(dummy);

		SoundPlayer.instance.PlaySound("Diamond");

		ShowDiamond(2.0f, 0.0f);
	}

	private void Layout()
	{
		float spacing = Defines.GUI_SPACING;
		float contentWidth = _iconWidth + spacing + _label.width;

		_icon.x = -contentWidth * 0.5f + _iconWidth * 0.5f;
		_label.x = _icon.x + _iconWidth * 0.5f + spacing + _label.width * 0.5f;

		_background.width = Mathf.Max(contentWidth + Defines.GUI_SPACING * 6.0f, 120.0f);
		_background.height = Mathf.Max(_iconHeight, _label.height) + Defines.GUI_SPACING * 2.0f;
	}

	private void SetBalanceText(int balance)
	{
		_displayedBalance = balance;
		_label.text = balance.ToString();
		Layout();
	}

	private void UpdateCollectPoint()
	{
		Core.diamondCollectX = x + _bar.x + _icon.x;
		Core.diamondCollectY = y + _bar.y + _icon.y;
	}

	private void Update()
	{
		float dt = Core.time;

		if (_delay > 0.0f)
		{
			_delay -= dt;
		}
		else if (_showTime > 0.0f)
		{
			_progressDest = 1.0f;
			_showTime -= dt;
			if (_showTime <= 0.0f)
			{
				_progressDest = 0.0f;
			}
		}

		// About a third of a second to slide in or out.
		_progress = NMMath.Merge(_progress, _progressDest, dt * 3.0f);
		_bar.y = NMMath.Lerp_clamp_ease(_hiddenY, 0.0f, _progress, EaseMethods.easeMethodOutBack);

		UpdateCollectPoint();

		// A diamond copy hides itself when it reaches the icon; it is counted then, and pooled
		// again once its trail has shrunk away.
		for (int i = _flyingDummies.Count - 1; i >= 0; i--)
		{
			DiamondDummy dummy = _flyingDummies[i];
			if (!dummy.isVisible)
			{
				_flyingDummies.RemoveAt(i);
				_arrivedDummies.Add(dummy);

				if (!autoUpdateBalance)
				{
					SetBalanceText(_displayedBalance + 1);
				}
				_bumpProgress = 0.0f;
			}
		}

		for (int i = _arrivedDummies.Count - 1; i >= 0; i--)
		{
			DiamondDummy dummy = _arrivedDummies[i];
			if (dummy.IsDone())
			{
				_arrivedDummies.RemoveAt(i);
				dummy.RemoveFromContainer();
				_dummyPool.PutObject(dummy);
			}
		}

		if (autoUpdateBalance && _displayedBalance != Stats.instance.diamondsBalance)
		{
			SetBalanceText(Stats.instance.diamondsBalance);
		}

		if (_bumpProgress < 1.0f)
		{
			// A short swell of the icon for every diamond that lands.
			_bumpProgress = Mathf.Min(_bumpProgress + dt * 6.0f, 1.0f);
			_icon.scale = 0.35f * (1.0f + NMMath.C_curve(_bumpProgress) * 0.4f);
		}
	}
}
