// Stands in for Futile's FGameObjectNode: a node that moves a Unity GameObject with it.
using UnityEngine;

public class FGameObjectNode : FNode
{
	protected GameObject _gameObject;
	protected bool _shouldLinkPosition;

	public bool shouldDestroyOnRemoveFromStage = true;

	protected FGameObjectNode()
	{
	}

	/// <summary>
	/// This stub ignores shouldLinkRotation and shouldLinkScale. Futile also copies the node's
	/// rotation and scale to the transform when those flags are set.
	/// </summary>
	protected void Init(GameObject gameObject, bool shouldLinkPosition, bool shouldLinkRotation, bool shouldLinkScale)
	{
		_gameObject = gameObject;
		_shouldLinkPosition = shouldLinkPosition;
		UpdateGameObject();
	}

	public override void HandleAddedToStage()
	{
		if (_isOnStage) return;
		base.HandleAddedToStage();
		UpdateGameObject();
	}

	public override void HandleRemovedFromStage()
	{
		if (!_isOnStage) return;
		base.HandleRemovedFromStage();
		if (shouldDestroyOnRemoveFromStage && _gameObject != null) Object.Destroy(_gameObject);
	}

	public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
	{
		base.Redraw(shouldForceDirty, shouldUpdateDepth);
		UpdateGameObject();
	}

	// Copies the node's global position to the GameObject's transform, if linked.
	protected void UpdateGameObject()
	{
		if (_gameObject == null) return;
		FMatrix matrix = GetMatrixToRoot(true);
		Transform transform = _gameObject.transform;
		if (_shouldLinkPosition) transform.position = new Vector3(matrix.tx, matrix.ty, transform.position.z);
	}

	public GameObject gameObject
	{
		get { return _gameObject; }
	}
}
