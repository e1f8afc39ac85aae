// Stand-in for Unity's Object: a destroyed object compares equal to null, as in Unity.
namespace UnityEngine
{
	public class Object
	{
		internal bool _destroyed;

		public string name { get; set; }

		// Destruction happens at the end of the frame (FrameStepper.Step).
		public static void Destroy(Object obj)
		{
			if (obj != null)
			{
				FrameStepper.QueueDestroy(obj);
			}
		}

		// The stand-in has one scene, so everything stays loaded.
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in FrameStepper.gameObjects)
			{
				if (go.activeSelf)
				{
					T found = go.GetComponent<T>();
					if (found != null)
					{
						return found;
					}
				}
			}
			return null;
		}

		private static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o._destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
			{
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other) || (other == null && _destroyed);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
