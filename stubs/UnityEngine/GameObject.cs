// Stand-in for Unity's GameObject: holds its components; MonoBehaviours are registered with the FrameStepper.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> _components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			FrameStepper.gameObjects.Add(this);
		}

		public Transform transform { get { return (Transform)_components[0]; } }

		/// <summary>
		/// Always true in this stub, which has no SetActive; in Unity it follows SetActive.
		/// </summary>
		public bool activeSelf { get { return true; } }

		public T AddComponent<T>() where T : Component
		{
			T component = (T)Activator.CreateInstance(typeof(T), true);
			component.name = name;
			component._gameObject = this;
			_components.Add(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				FrameStepper.Register(behaviour);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in _components)
			{
				if (component is T)
				{
					return (T)(object)component;
				}
			}
			return default(T);
		}
	}
}
