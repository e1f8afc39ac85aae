// Stand-in for Unity's Component, Transform and Behaviour.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }

		public Transform transform { get { return _gameObject.transform; } }
	}

	// No parenting: position and localPosition are the same.
	public class Transform : Component
	{
		public Vector3 localPosition { get; set; }

		public Vector3 position { get { return localPosition; } set { localPosition = value; } }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}
}
