/*
 * Builds a bar chart of Stats.recentScores up to recentScoreIdx, drawn over alternating bands of
 * 250 points each, with medals on bars that earn a rank, two axis lines and a label showing the
 * rounded maximum. The touch handlers store the touch point shifted so that the graph's lower-left
 * corner is the origin. Update uses that point to pick a bar index and to move and scale a popup
 * showing that bar's score, shrinking the popup when there is no touch or the point is outside the
 * bounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScoresGraph : FSpacer, FSingleTouchableInterface, FCapturedTouchableInterface
{
	private static float lineWidth = 2f;

	private float _barWidth;

	private List<FSprite> _bars = new List<FSprite>();

	private bool _touched;

	private Vector2 _touchPos;

	private FSpacer _scorePopup;

	private NMLabel _scoreLabel;

	private FSliceSprite _scoreBackground;

	private int _currentScore = -1;

	public ScoresGraph(float graphWidth, float graphHeight) : base(FSpacerType.Horizontal, false)
	{
		autoUpdate = false;
		width = graphWidth;
		height = graphHeight;
		float maxScore = 0f;
		float averageScore = 0f;
		int scoreCount = 0;
		int recentScoreIdx = Stats.instance.recentScoreIdx;
		// The maximum is taken over the whole array. The average counts only non-negative entries.
		for (int i = 0; i < Stats.instance.recentScores.Length; i++)
		{
			if (Stats.instance.recentScores[i] > maxScore)
			{
				maxScore = Stats.instance.recentScores[i];
			}
			if (Stats.instance.recentScores[i] >= 0)
			{
				averageScore += Stats.instance.recentScores[i];
				scoreCount++;
			}
		}
		averageScore /= scoreCount;
		// With no recorded scores, the graph uses one slot and a maximum of 500, which gives two
		// bands and one empty full-width slot.
		if (recentScoreIdx == 0)
		{
			recentScoreIdx = 1;
			maxScore = 500f;
			averageScore = 500f;
		}
		// Bar width is floored to whole units and the graph narrowed to a multiple of it. For
		// example, a width of 300 with 7 scores gives 42 per bar and a width of 294.
		_barWidth = Mathf.Floor(width / recentScoreIdx);
		width = _barWidth * recentScoreIdx;
		float left = -width * .5f;
		float bottom = -height * .5f;
		// The maximum is rounded up to a multiple of 250, with at most 15 bands. For example, 1180
		// gives ceil(4.72) = 5 bands and a maximum of 1250.
		int stripeCount = (int)Mathf.Ceil(maxScore / 250f);
		stripeCount = Mathf.Min(15, stripeCount);
		maxScore = 250 * stripeCount;
		float stripeHeight = height / stripeCount;
		for (int j = 0; j < stripeCount; j++)
		{
			FSprite stripe = new FSprite("Blank");
			stripe.width = width;
			stripe.height = stripeHeight;
			stripe.x = 0f;
			stripe.y = bottom + j * stripeHeight + stripeHeight * .5f;
			stripe.color = Color.black;
			stripe.alpha = ((j % 2 != 0) ? 0.15f : 0.1f);
			AddChild(stripe);
		}
		if (Stats.instance.recentScoreIdx > 0)
		{
			for (int k = 0; k < Stats.instance.recentScoreIdx; k++)
			{
				int score = Stats.instance.recentScores[k];
				// Scores of 0 or below draw no bar but keep their slot, so later bars stay in
				// position.
				if (score <= 0)
				{
					continue;
				}
				float ratio = score / maxScore;
				FSprite bar = new FSprite("Blank");
				bar.color = Defines.graphColor;
				bar.width = _barWidth - 2f;
				// Height is the scaled height minus 4, truncated and kept at least 1. Each bar
				// sits 2 units above the bottom, is 1 unit right of its slot's left edge and is 2
				// units narrower than the slot.
				bar.height = (int)(height * ratio - 4f);
				bar.height = Math.Max(1f, bar.height);
				bar.x = left + k * _barWidth + _barWidth * .5f + 1f;
				bar.y = bottom + bar.height * .5f + 2f;
				AddChild(bar);
				_bars.Add(bar);
				int rank = Stats.instance.DetermineRankFromScore(score);
				if (rank >= 0)
				{
					Medal medal = new Medal(rank, Rank_States.Cleared);
					medal.scale = 0.4f;
					medal.x = bar.x;
					medal.y = bar.y + bar.height * .5f - medal.height * medal.scale * .5f - Defines.GUI_SPACING;
					// The medal goes just inside the bar's top. If that would push it below the
					// bar's bottom, it is placed above the bar instead.
					if (medal.y - medal.height * medal.scale * .5f < bar.y - bar.height * .5f)
					{
						medal.y = bar.y - bar.height * .5f + medal.height * medal.scale * .5f + Defines.GUI_SPACING;
					}
					AddChild(medal);
				}
			}
		}
		FSprite xAxis = new FSprite("Blank");
		xAxis.color = Defines.graphColor;
		xAxis.width = width + lineWidth;
		xAxis.height = lineWidth;
		xAxis.x = -lineWidth * .5f;
		xAxis.y = -height * .5f;
		AddChild(xAxis);
		FSprite yAxis = new FSprite("Blank");
		yAxis.color = Defines.graphColor;
		yAxis.width = lineWidth;
		yAxis.height = height;
		yAxis.x = -width * .5f;
		AddChild(yAxis);
		NMLabel maxLabel = new NMLabel(Defines.font, string.Empty + maxScore.ToString("#,##0"), Defines.textFontSizeSmall);
		maxLabel.alpha = 0.5f;
		maxLabel.color = Defines.textColor;
		maxLabel.x = left + maxLabel.width * .5f + Defines.GUI_SPACING;
		maxLabel.y = height * .5f - maxLabel.height * .5f - 4f;
		AddChild(maxLabel);
		_scorePopup = new FSpacer(FSpacerType.Horizontal);
		_scoreLabel = new NMLabel(Defines.font, string.Empty, Defines.textFontSizeSmall);
		_scoreLabel.color = Color.white;
		_scorePopup.AddChild(_scoreLabel);
		_scoreBackground = new FSliceSprite("Shadow", _scoreLabel.width, _scoreLabel.height, 5f, 5f, 5f, 5f);
		_scoreBackground.color = Color.black;
		_scoreBackground.alpha = 0.3f;
		_scorePopup.AddStaticChild(_scoreBackground);
		_scoreBackground.MoveToBack();
		AddChild(_scorePopup);
	}

	public override void HandleAddedToStage()
	{
		EnableSingleTouch();
		ListenForUpdate(Update);
		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage()
	{
		DisableSingleTouch();
		RemoveListenForUpdate();
		base.HandleRemovedFromStage();
	}

	private void UpdateScorePopup(int idx)
	{
		if (idx >= 0 && idx < Stats.instance.recentScoreIdx)
		{
			_scoreLabel.text = Stats.instance.recentScores[idx].ToString("#,##0");
			_scoreBackground.width = _scoreLabel.width + Defines.GUI_SPACING * 4f;
			_scoreBackground.height = _scoreLabel.height + Defines.GUI_SPACING * 2f;
		}
	}

	public void Update()
	{
		if (_touched && _bars.Count > 0)
		{
			if (_touchPos.x > bounds.xMin && _touchPos.x < bounds.xMax && _touchPos.y > bounds.yMin && _touchPos.y < bounds.yMax)
			{
				_scorePopup.scale = NMMath.Merge(_scorePopup.scale, 1f, 10f * Core.time);
				// The shift is undone to get back to centered coordinates, and the popup is raised
				// 50 units above the finger.
				_scorePopup.x = _touchPos.x - width * .5f;
				_scorePopup.y = _touchPos.y - height * .5f + 50f;
				// The index is the shifted x divided by the bar width. For example, x = 130 with
				// bars 42 wide gives 3. UpdateScorePopup ignores indexes outside the recorded
				// range.
				int barIdx = (int)(_touchPos.x / _barWidth);
				if (barIdx != _currentScore)
				{
					UpdateScorePopup(barIdx);
				}
				return;
			}
			_scorePopup.scale = NMMath.Merge(_scorePopup.scale, 0f, 10f * Core.time);
		}
		else
		{
			_scorePopup.scale = NMMath.Merge(_scorePopup.scale, 0f, 10f * Core.time);
		}
	}

	public bool HandleSingleTouchBegan(FTouch touch)
	{
		// Adding half the bounds moves the origin to the lower-left corner, which is what the
		// bar-index division in Update expects.
		_touchPos = GlobalToLocal(touch.position);
		_touchPos.x += bounds.width * .5f;
		_touchPos.y += bounds.height * .5f;
		_touched = true;
		return true;
	}

	public void HandleSingleTouchMoved(FTouch touch)
	{
		_touchPos = GlobalToLocal(touch.position);
		_touchPos.x += bounds.width * .5f;
		_touchPos.y += bounds.height * .5f;
	}

	public void HandleSingleTouchEnded(FTouch touch)
	{
		_touched = false;
	}

	public void HandleSingleTouchCanceled(FTouch touch)
	{
		// A canceled touch is handled exactly like an ended one.
		HandleSingleTouchEnded(touch);
	}
}
