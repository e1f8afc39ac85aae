using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carousel of all trails for the trails dialog: the selected trail sits in the middle at full
/// size, its neighbours smaller at the sides. Under a locked trail that is for sale there is a buy
/// button with its diamond price; a trail that only an achievement gives says so. It is a spacer
/// that lays out nothing itself, so the dialog's content spacer takes its size into account.
/// </summary>
public class TrailSelector : FSpacer
{
	public delegate void TrailSelectorEventHandler();
	public event TrailSelectorEventHandler TrailUnlocked;

	private List<TrailInfo> _trails;
	private List<TrailPreview> _previews = new List<TrailPreview>();
	// Under each trail: its buy button, a label, or null when there is nothing to show.
	private List<FNode> _infoNodes = new List<FNode>();

	private int _selectedIndex;
	private float _scrollPosition;
	private float _itemSpacing;
	private float _previewY;
	private float _infoY;

	public TrailSelector() : base(FSpacerType.Vertical, false)
	{
		_trails = TrailData.instance.trails;

		FContainer itemContainer = new FContainer();
		AddStaticChild(itemContainer);

		_itemSpacing = Mathf.Max(TrailPreview.SIZE * 1.2f, Defines.CLIPPED_GUI_WIDTH * 0.35f);

		float infoHeight = 0.0f;
		foreach (TrailInfo trailInfo in _trails)
		{
			TrailPreview preview = new TrailPreview(trailInfo, true);
			itemContainer.AddChild(preview);
			_previews.Add(preview);

			FNode infoNode = null;
			if (!trailInfo.unlocked)
			{
				if (trailInfo.unlockable)
				{
					NMButton buttonBuy = NMButton.CreateWithLabelAndBadge("Button", Defines.font, Defines.buttonFontSize, Defines.buttonTextColor, "x" + trailInfo.price + " " + TextManager.GetInstance().GetText("UNLOCK"), "Diamond_Small", Defines.buttonTextOffset, new Vector2(0.0f, 2.0f), 10.0f);
					buttonBuy.SignalRelease += HandleBuyRelease;
					infoHeight = Mathf.Max(infoHeight, buttonBuy.sprite.height);
					infoNode = buttonBuy;
				}
				else
				{
					NMLabel label = new NMLabel(Defines.font, TextManager.GetInstance().GetText("TRAIL_LOCKED_ACHIEVEMENT"), Defines.textFontSizeSmall);
					label.color = Defines.textColor;
					Effects.ScaleToFitWidth(label, _itemSpacing);
					infoHeight = Mathf.Max(infoHeight, label.height);
					infoNode = label;
				}
				itemContainer.AddChild(infoNode);
			}
			_infoNodes.Add(infoNode);
		}

		width = TrailPreview.SIZE;
		height = TrailPreview.SIZE + Defines.GUI_SPACING * 2.0f + infoHeight;
		_previewY = height * 0.5f - TrailPreview.SIZE * 0.5f;
		_infoY = -height * 0.5f + infoHeight * 0.5f;

		// Starts on the trail in use.
		string activeTrailId = Settings.instance.randomizeTrail ? "Random" : TrailData.instance.GetActiveTrail();
		_selectedIndex = 0;
		for (int i = 0; i < _trails.Count; i++)
		{
			if (_trails[i].trailId.Equals(activeTrailId))
			{
				_selectedIndex = i;
			}
		}
		_scrollPosition = _selectedIndex;

		UpdateItems(1.0f);

		ListenForUpdate(Update);
	}

	public TrailInfo selectedTrail
	{
		get
		{
			return _trails[_selectedIndex];
		}
	}

	public void MoveToNextTrail()
	{
		if (_selectedIndex < _trails.Count - 1)
		{
			_selectedIndex++;
			SoundPlayer.instance.PlaySound("Button");
		}
	}

	public void MoveToPrevTrail()
	{
		if (_selectedIndex > 0)
		{
			_selectedIndex--;
			SoundPlayer.instance.PlaySound("Button");
		}
	}

	/// <summary>
	/// Only the selected trail's button is visible, so a release always buys the selected trail.
	/// Without enough diamonds nothing happens (the button is shown faded then).
	/// </summary>
	private void HandleBuyRelease(FButton button)
	{
		TrailInfo trailInfo = selectedTrail;
		if (button != _infoNodes[_selectedIndex] || trailInfo.unlocked || trailInfo.price > Stats.instance.diamondsBalance)
		{
			return;
		}

		Stats.instance.diamondsBalance -= trailInfo.price;
		Stats.instance.Save();

		trailInfo.unlocked = true;
		TrailData.instance.Save();

		button.SignalRelease -= HandleBuyRelease;
		Go.to(button, 0.2f, new TweenConfig().floatProp("scale", 0.0f).removeWhenComplete());
		_infoNodes[_selectedIndex] = null;

		_previews[_selectedIndex].Unlock();

		SoundPlayer.instance.PlaySound("Unlock");

		if (TrailUnlocked != null)
		{
			TrailUnlocked();
		}
	}

	private void UpdateItems(float blend)
	{
		_scrollPosition = NMMath.Lerp(_scrollPosition, _selectedIndex, blend);

		for (int i = 0; i < _previews.Count; i++)
		{
			float distance = i - _scrollPosition;
			float closeness = 1.0f - Mathf.Clamp01(Mathf.Abs(distance));

			TrailPreview preview = _previews[i];
			preview.x = distance * _itemSpacing;
			preview.y = _previewY;
			preview.scale = NMMath.Lerp(0.6f, 1.0f, closeness);
			preview.alpha = NMMath.Lerp(0.5f, 1.0f, closeness);

			FNode infoNode = _infoNodes[i];
			if (infoNode != null)
			{
				infoNode.x = preview.x;
				infoNode.y = _infoY;
				infoNode.isVisible = (i == _selectedIndex);

				NMButton buttonBuy = infoNode as NMButton;
				if (buttonBuy != null)
				{
					buttonBuy.alpha = (_trails[i].price <= Stats.instance.diamondsBalance) ? 1.0f : 0.5f;
				}
			}
		}
	}

	private void Update()
	{
		// Eases toward the selected trail, about a quarter second for one step.
		UpdateItems(Mathf.Clamp01(Core.time * 12.0f));
	}
}
