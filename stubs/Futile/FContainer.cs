// Stands in for Futile's FContainer: a node holding child nodes in draw order (later children are on top).
using System.Collections.Generic;

public class FContainer : FNode
{
	protected List<FNode> _childNodes = new List<FNode>();

	public FContainer()
	{
	}

	public override void HandleAddedToStage()
	{
		if (_isOnStage) return;
		base.HandleAddedToStage();
		foreach (FNode child in _childNodes.ToArray())
		{
			if (child.container != this) continue;
			child.stage = _stage;
			child.HandleAddedToStage();
		}
	}

	public override void HandleRemovedFromStage()
	{
		if (!_isOnStage) return;
		base.HandleRemovedFromStage();
		foreach (FNode child in _childNodes.ToArray())
		{
			if (child.container != this) continue;
			child.HandleRemovedFromStage();
		}
	}

	public virtual void AddChild(FNode node)
	{
		AddChildAtIndex(node, _childNodes.Count);
	}

	public virtual void AddChildAtIndex(FNode node, int newIndex)
	{
		Futile.areDepthsDirty = true;
		if (node.container == this)
		{
			_childNodes.Remove(node);
			_childNodes.Insert(System.Math.Min(newIndex, _childNodes.Count), node);
			return;
		}
		if (node.container != null) node.RemoveFromContainer();
		_childNodes.Insert(System.Math.Min(newIndex, _childNodes.Count), node);
		node.HandleAddedToContainer(this);
	}

	public virtual void RemoveChild(FNode node)
	{
		if (node.container != this) return;
		Futile.areDepthsDirty = true;
		_childNodes.Remove(node);
		node.HandleRemovedFromContainer();
	}

	public void RemoveAllChildren()
	{
		foreach (FNode child in _childNodes.ToArray())
		{
			RemoveChild(child);
		}
	}

	internal void PlaceChildNextTo(FNode node, FNode otherNode, bool inFront)
	{
		Futile.areDepthsDirty = true;
		_childNodes.Remove(node);
		int otherIndex = _childNodes.IndexOf(otherNode);
		_childNodes.Insert(inFront ? otherIndex + 1 : otherIndex, node);
	}

	public int GetChildCount()
	{
		return _childNodes.Count;
	}

	public FNode GetChildAt(int childIndex)
	{
		return _childNodes[childIndex];
	}

	public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
	{
		bool wasDirty = _isMatrixDirty || _isAlphaDirty;
		UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);
		for (int i = 0; i < _childNodes.Count; i++)
		{
			_childNodes[i].Redraw(shouldForceDirty || wasDirty, shouldUpdateDepth);
		}
	}

	internal override void AssignDepths(ref int depth)
	{
		base.AssignDepths(ref depth);
		foreach (FNode child in _childNodes)
		{
			child.AssignDepths(ref depth);
		}
	}
}
