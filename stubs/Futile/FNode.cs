// Stands in for Futile's FNode: a scene-graph node with position, scale, clockwise rotation in degrees, alpha and visibility.
using System;
using UnityEngine;

public class FNode
{
	protected float _x = 0;
	protected float _y = 0;
	protected float _scaleX = 1;
	protected float _scaleY = 1;
	protected float _rotation = 0;
	protected float _alpha = 1;
	protected float _concatenatedAlpha = 1;
	protected bool _isVisible = true;
	protected float _meshZ = 0;

	protected bool _isMatrixDirty = true;
	protected bool _isAlphaDirty = true;
	protected bool _isOnStage = false;
	protected FStage _stage = null;
	protected FContainer _container = null;

	protected FMatrix _matrix = new FMatrix();
	protected FMatrix _concatenatedMatrix = new FMatrix();
	protected bool _needsSpecialMatrices = false;

	protected int _depth = 0;

	public object data = null;

	private Futile.FutileUpdateDelegate _preUpdateCallback;
	private Futile.FutileUpdateDelegate _updateCallback;
	private Futile.FutileUpdateDelegate _lateUpdateCallback;
	private bool _isSingleTouchEnabled = false;

	public FNode()
	{
	}

	// Stage membership

	public virtual void HandleAddedToStage()
	{
		if (_isOnStage) return;
		_isOnStage = true;
		Futile.areDepthsDirty = true;

		if (_preUpdateCallback != null) Futile.instance.SignalPreUpdate += _preUpdateCallback;
		if (_updateCallback != null) Futile.instance.SignalUpdate += _updateCallback;
		if (_lateUpdateCallback != null) Futile.instance.SignalLateUpdate += _lateUpdateCallback;
		if (_isSingleTouchEnabled) Futile.touchManager.AddSingleTouchTarget(this as FSingleTouchableInterface);
	}

	public virtual void HandleRemovedFromStage()
	{
		if (!_isOnStage) return;

		if (_preUpdateCallback != null) Futile.instance.SignalPreUpdate -= _preUpdateCallback;
		if (_updateCallback != null) Futile.instance.SignalUpdate -= _updateCallback;
		if (_lateUpdateCallback != null) Futile.instance.SignalLateUpdate -= _lateUpdateCallback;
		if (_isSingleTouchEnabled) Futile.touchManager.RemoveSingleTouchTarget(this as FSingleTouchableInterface);

		_isOnStage = false;
		_stage = null;
		Futile.areDepthsDirty = true;
	}

	internal void HandleAddedToContainer(FContainer container)
	{
		_container = container;
		if (container.stage != null)
		{
			_stage = container.stage;
			HandleAddedToStage();
		}
	}

	internal void HandleRemovedFromContainer()
	{
		_container = null;
		if (_isOnStage) HandleRemovedFromStage();
	}

	// Update signals: the callback is hooked to Futile only while the node is on a stage.

	public void ListenForPreUpdate(Futile.FutileUpdateDelegate handleUpdateCallback)
	{
		RemoveListenForPreUpdate();
		_preUpdateCallback = handleUpdateCallback;
		if (_isOnStage) Futile.instance.SignalPreUpdate += _preUpdateCallback;
	}

	public void RemoveListenForPreUpdate()
	{
		if (_preUpdateCallback != null && _isOnStage) Futile.instance.SignalPreUpdate -= _preUpdateCallback;
		_preUpdateCallback = null;
	}

	public void ListenForUpdate(Futile.FutileUpdateDelegate handleUpdateCallback)
	{
		RemoveListenForUpdate();
		_updateCallback = handleUpdateCallback;
		if (_isOnStage) Futile.instance.SignalUpdate += _updateCallback;
	}

	public void RemoveListenForUpdate()
	{
		if (_updateCallback != null && _isOnStage) Futile.instance.SignalUpdate -= _updateCallback;
		_updateCallback = null;
	}

	public void ListenForLateUpdate(Futile.FutileUpdateDelegate handleUpdateCallback)
	{
		RemoveListenForLateUpdate();
		_lateUpdateCallback = handleUpdateCallback;
		if (_isOnStage) Futile.instance.SignalLateUpdate += _lateUpdateCallback;
	}

	public void RemoveListenForLateUpdate()
	{
		if (_lateUpdateCallback != null && _isOnStage) Futile.instance.SignalLateUpdate -= _lateUpdateCallback;
		_lateUpdateCallback = null;
	}

	// Touch: an enabled node is a single-touch target while it is on a stage.

	public void EnableSingleTouch()
	{
		if (_isSingleTouchEnabled) return;
		_isSingleTouchEnabled = true;
		if (_isOnStage) Futile.touchManager.AddSingleTouchTarget(this as FSingleTouchableInterface);
	}

	public void DisableSingleTouch()
	{
		if (!_isSingleTouchEnabled) return;
		_isSingleTouchEnabled = false;
		if (_isOnStage) Futile.touchManager.RemoveSingleTouchTarget(this as FSingleTouchableInterface);
	}

	// Draw order across all stages: higher is drawn later, so it is on top.
	public int touchPriority
	{
		get
		{
			Futile.UpdateDepths();
			return _depth;
		}
	}

	internal virtual void AssignDepths(ref int depth)
	{
		_depth = depth++;
	}

	public bool IsAncestryVisible()
	{
		for (FNode node = this; node != null; node = node._container)
		{
			if (!node._isVisible) return false;
		}
		return true;
	}

	// Redraw: nothing is drawn, but the concatenated matrix and alpha are brought up to date (parents first).

	public virtual void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
	{
		UpdateDepthMatrixAlpha(shouldForceDirty, shouldUpdateDepth);
	}

	protected void UpdateDepthMatrixAlpha(bool shouldForceDirty, bool shouldUpdateDepth)
	{
		// This stub ignores both flags and recomputes the matrix and alpha on every call. Futile
		// recomputes them only when dirty or forced, and numbers the node's depth here when
		// shouldUpdateDepth is set.
		_matrix.SetScaleThenRotate(_x, _y, _scaleX, _scaleY, -_rotation * Mathf.Deg2Rad);
		_concatenatedMatrix.CopyValues(_matrix);
		_concatenatedAlpha = _alpha;
		if (_container != null)
		{
			_concatenatedMatrix.Concat(_container._concatenatedMatrix);
			_concatenatedAlpha *= _container._concatenatedAlpha;
		}
		_isMatrixDirty = false;
		_isAlphaDirty = false;
	}

	protected void CreateSpecialMatrices()
	{
		// Futile also allocates the inverse and screen matrices here. This stub only sets the
		// flag, and screenConcatenatedMatrix is built fresh on every get instead.
		_needsSpecialMatrices = true;
	}

	public FMatrix screenConcatenatedMatrix
	{
		get { return GetMatrixToRoot(true); }
	}

	// The matrix from this node's space up through its containers; the stage's own transform is left out when includeStage is false.
	internal FMatrix GetMatrixToRoot(bool includeStage)
	{
		FMatrix result = new FMatrix();
		FMatrix parentMatrix = new FMatrix();
		for (FNode node = this; node != null; node = node._container)
		{
			if (!includeStage && node is FStage) break;
			parentMatrix.SetScaleThenRotate(node._x, node._y, node._scaleX, node._scaleY, -node._rotation * Mathf.Deg2Rad);
			result.Concat(parentMatrix);
		}
		return result;
	}

	// Coordinate conversion (global = screen points, centre 0,0, y up)

	public Vector2 LocalToGlobal(Vector2 localVector)
	{
		return GetMatrixToRoot(true).GetNewTransformedVector(localVector);
	}

	public Vector2 GlobalToLocal(Vector2 globalVector)
	{
		FMatrix matrix = GetMatrixToRoot(true);
		matrix.Invert();
		return matrix.GetNewTransformedVector(globalVector);
	}

	public Vector2 LocalToStage(Vector2 localVector)
	{
		return GetMatrixToRoot(false).GetNewTransformedVector(localVector);
	}

	public Vector2 StageToLocal(Vector2 globalVector)
	{
		FMatrix matrix = GetMatrixToRoot(false);
		matrix.Invert();
		return matrix.GetNewTransformedVector(globalVector);
	}

	public Vector2 OtherToLocal(FNode otherNode, Vector2 otherVector)
	{
		return GlobalToLocal(otherNode.LocalToGlobal(otherVector));
	}

	public Vector2 LocalToOther(Vector2 localVector, FNode otherNode)
	{
		return otherNode.GlobalToLocal(LocalToGlobal(localVector));
	}

	// Order inside the container

	public void RemoveFromContainer()
	{
		if (_container != null) _container.RemoveChild(this);
	}

	public void MoveToFront()
	{
		if (_container != null) _container.AddChild(this);
	}

	public void MoveToBack()
	{
		if (_container != null) _container.AddChildAtIndex(this, 0);
	}

	public void MoveInFrontOfOtherNode(FNode otherNode)
	{
		if (_container != null && otherNode._container == _container) _container.PlaceChildNextTo(this, otherNode, true);
	}

	public void MoveBehindOtherNode(FNode otherNode)
	{
		if (_container != null && otherNode._container == _container) _container.PlaceChildNextTo(this, otherNode, false);
	}

	// Position and properties

	public void SetPosition(float newX, float newY)
	{
		x = newX;
		y = newY;
	}

	public void SetPosition(Vector2 newPosition)
	{
		x = newPosition.x;
		y = newPosition.y;
	}

	public Vector2 GetPosition()
	{
		return new Vector2(_x, _y);
	}

	public float x
	{
		get { return _x; }
		set { _x = value; _isMatrixDirty = true; }
	}

	public float y
	{
		get { return _y; }
		set { _y = value; _isMatrixDirty = true; }
	}

	public float scaleX
	{
		get { return _scaleX; }
		set { _scaleX = value; _isMatrixDirty = true; }
	}

	public float scaleY
	{
		get { return _scaleY; }
		set { _scaleY = value; _isMatrixDirty = true; }
	}

	public float scale
	{
		get { return _scaleX; }
		set { _scaleX = value; _scaleY = value; _isMatrixDirty = true; }
	}

	// Degrees, clockwise.
	public float rotation
	{
		get { return _rotation; }
		set { _rotation = value; _isMatrixDirty = true; }
	}

	public float alpha
	{
		get { return _alpha; }
		set { _alpha = Math.Max(0f, Math.Min(1f, value)); _isAlphaDirty = true; }
	}

	public bool isVisible
	{
		get { return _isVisible; }
		set { _isVisible = value; }
	}

	public FContainer container
	{
		get { return _container; }
	}

	public FStage stage
	{
		get { return _stage; }
		internal set { _stage = value; }
	}
}
