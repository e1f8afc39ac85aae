// Stands in for Futile's FGameObjectNode: a node that moves a Unity GameObject with it.
using UnityEngine;

public class FGameObjectNode : FNode
{
	protected GameObject _gameObject;
	protected bool _shouldLinkPosition;
	protected bool _shouldLinkRotation;
	protected bool _shouldLinkScale;

	public bool shouldDestroyOnRemoveFromStage = true;

	public FGameObjectNode(GameObject gameObject, bool shouldLinkPosition, bool shouldLinkRotation, bool shouldLinkScale)
	{
		Init(gameObject, shouldLinkPosition, shouldLinkRotation, shouldLinkScale);
	}

	protected FGameObjectNode()
	{
	}

	protected void Init(GameObject gameObject, bool shouldLinkPosition, bool shouldLinkRotation, bool shouldLinkScale)
	{
		_gameObject = gameObject;
		_shouldLinkPosition = shouldLinkPosition;
		_shouldLinkRotation = shouldLinkRotation;
		_shouldLinkScale = shouldLinkScale;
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

	// Copies the node's global position, rotation and scale to the GameObject's transform, as linked.
	protected void UpdateGameObject()
	{
		if (_gameObject == null) return;
		FMatrix matrix = GetMatrixToRoot(true);
		Transform transform = _gameObject.transform;
		if (_shouldLinkPosition) transform.position = new Vector3(matrix.tx, matrix.ty, transform.position.z);
		if (_shouldLinkRotation) transform.localEulerAngles = new Vector3(0, 0, matrix.GetRotation() * Mathf.Rad2Deg);
		if (_shouldLinkScale) transform.localScale = new Vector3(Mathf.Sqrt(matrix.a * matrix.a + matrix.b * matrix.b), Mathf.Sqrt(matrix.c * matrix.c + matrix.d * matrix.d), 1);
	}

	public GameObject gameObject
	{
		get { return _gameObject; }
		set
		{
			_gameObject = value;
			UpdateGameObject();
		}
	}
}
