using System.Collections.Generic;
using UnityEngine;

public enum FSpacerType
{
	Horizontal,
	Vertical
}

/// <summary>
/// Lays its children out in a row (Horizontal, first child on the left) or a column (Vertical,
/// first child at the top), centred on 0,0, with spacing between them and margins around them.
/// Only the coordinate along the row or column is set; each child keeps its own offset across it.
/// Static children are carried along but take no part in the layout.
/// </summary>
public class FSpacer : FContainer
{
	public float spacing;
	public bool autoUpdate;

	public float marginTop;
	public float marginRight;
	public float marginBottom;
	public float marginLeft;

	// Set by UpdatePositions from the children and margins; a caller may set them to claim another size.
	public float width;
	public float height;

	private FSpacerType _type;
	private List<FNode> _spacedNodes = new List<FNode>();

	public FSpacer(FSpacerType type, bool autoUpdate = true)
	{
		_type = type;
		this.autoUpdate = autoUpdate;
	}

	/// <summary>
	/// Adds a child that takes part in the layout; with autoUpdate on, the layout is done again at
	/// once.
	/// </summary>
	public new void AddChild(FNode node)
	{
		base.AddChild(node);
		_spacedNodes.Remove(node);
		_spacedNodes.Add(node);

		if (autoUpdate)
		{
			UpdatePositions();
		}
	}

	/// <summary>
	/// Adds a child that keeps the position it is given and does not count for the size.
	/// </summary>
	public void AddStaticChild(FNode node)
	{
		_spacedNodes.Remove(node);
		base.AddChild(node);
	}

	public void UpdatePositions()
	{
		// Children taken out of the spacer since they were added no longer count.
		_spacedNodes.RemoveAll(node => node.container != this);

		float length = 0.0f;
		float crossSize = 0.0f;
		Vector2[] sizes = new Vector2[_spacedNodes.Count];
		for (int i = 0; i < _spacedNodes.Count; i++)
		{
			sizes[i] = GetNodeSize(_spacedNodes[i]);
			if (_type == FSpacerType.Horizontal)
			{
				length += sizes[i].x;
				crossSize = Mathf.Max(crossSize, sizes[i].y);
			}
			else
			{
				length += sizes[i].y;
				crossSize = Mathf.Max(crossSize, sizes[i].x);
			}
		}
		if (_spacedNodes.Count > 1)
		{
			length += spacing * (_spacedNodes.Count - 1);
		}

		if (_type == FSpacerType.Horizontal)
		{
			width = marginLeft + length + marginRight;
			height = marginTop + crossSize + marginBottom;

			float left = -width * 0.5f + marginLeft;
			for (int i = 0; i < _spacedNodes.Count; i++)
			{
				FNode node = _spacedNodes[i];
				FSprite sprite = node as FSprite;
				float anchorOffset = (sprite != null) ? (sprite.anchorX - 0.5f) * sizes[i].x : 0.0f;
				node.x = left + sizes[i].x * 0.5f + anchorOffset;
				left += sizes[i].x + spacing;
			}
		}
		else
		{
			width = marginLeft + crossSize + marginRight;
			height = marginTop + length + marginBottom;

			float top = height * 0.5f - marginTop;
			for (int i = 0; i < _spacedNodes.Count; i++)
			{
				FNode node = _spacedNodes[i];
				FSprite sprite = node as FSprite;
				float anchorOffset = (sprite != null) ? (sprite.anchorY - 0.5f) * sizes[i].y : 0.0f;
				node.y = top - sizes[i].y * 0.5f + anchorOffset;
				top -= sizes[i].y + spacing;
			}
		}
	}

	/// <summary>
	/// The size a child takes in its container, with its own scale; a node of another kind takes
	/// no room.
	/// </summary>
	private Vector2 GetNodeSize(FNode node)
	{
		if (node is FSprite)
		{
			FSprite sprite = node as FSprite;
			return new Vector2(Mathf.Abs(sprite.width), Mathf.Abs(sprite.height));
		}
		if (node is NMLabel)
		{
			NMLabel label = node as NMLabel;
			return new Vector2(Mathf.Abs(label.width), Mathf.Abs(label.height));
		}
		if (node is FSpacer)
		{
			FSpacer spacer = node as FSpacer;
			return new Vector2(Mathf.Abs(spacer.width * spacer.scaleX), Mathf.Abs(spacer.height * spacer.scaleY));
		}
		if (node is FButton)
		{
			// A widened button hides its sprite behind a slice sprite and keeps the full size in
			// hitRect, so the larger of the two counts.
			FButton button = node as FButton;
			Rect hitRect = button.hitRect;
			float buttonWidth = Mathf.Max(Mathf.Abs(button.sprite.width), hitRect.width);
			float buttonHeight = Mathf.Max(Mathf.Abs(button.sprite.height), hitRect.height);
			return new Vector2(Mathf.Abs(buttonWidth * button.scaleX), Mathf.Abs(buttonHeight * button.scaleY));
		}
		if (node is FLabel)
		{
			FLabel label = node as FLabel;
			return new Vector2(Mathf.Abs(label.textRect.width * label.scaleX), Mathf.Abs(label.textRect.height * label.scaleY));
		}
		return Vector2.zero;
	}

	/// <summary>
	/// The spacer's size as a rect with its corner at 0,0; callers shift their points by half the size.
	/// </summary>
	public Rect bounds
	{
		get { return new Rect(0f, 0f, width, height); }
	}
}
