// Stand-in for Unity's player loop: the host and the tests step the frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class FrameStepper
	{
		internal static List<GameObject> gameObjects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		private static List<Object> _toDestroy = new List<Object>();

		internal static void Register(MonoBehaviour behaviour)
		{
			behaviours.Add(behaviour);
			behaviour.Attach();
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!_toDestroy.Contains(obj))
			{
				_toDestroy.Add(obj);
			}
		}

		private static bool Runs(MonoBehaviour behaviour)
		{
			return !behaviour._destroyed && behaviour.enabled && behaviour.gameObject.activeSelf;
		}

		/// <summary>
		/// The caller supplies deltaTime, where Unity measures it from the clock, and no
		/// FixedUpdate or physics step runs within a frame, unlike Unity.
		/// </summary>
		public static void Step(float deltaTime)
		{
			Input.BeginFrame();
			Time.Advance(deltaTime);

			MonoBehaviour[] current = behaviours.ToArray();
			foreach (MonoBehaviour behaviour in current)
			{
				if (!behaviour._started && Runs(behaviour))
				{
					behaviour._started = true;
					if (behaviour._start != null)
					{
						behaviour._start();
					}
				}
			}
			foreach (MonoBehaviour behaviour in current)
			{
				if (behaviour._started && behaviour._update != null && Runs(behaviour))
				{
					behaviour._update();
				}
			}
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (!coroutine._done && !coroutine._owner._destroyed && coroutine._owner.gameObject.activeSelf && coroutine.ready)
				{
					coroutine.Resume();
				}
			}
			coroutines.RemoveAll(c => c._done || c._owner._destroyed);
			foreach (MonoBehaviour behaviour in current)
			{
				if (behaviour._started && behaviour._lateUpdate != null && Runs(behaviour))
				{
					behaviour._lateUpdate();
				}
			}
			while (_toDestroy.Count > 0)
			{
				Object obj = _toDestroy[0];
				_toDestroy.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		private static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Component component in go._components.ToArray())
				{
					Finish(component);
				}
				go._destroyed = true;
				gameObjects.Remove(go);
			}
			else if (obj is Component && !obj._destroyed)
			{
				Finish((Component)obj);
				((Component)obj).gameObject._components.Remove((Component)obj);
			}
		}

		private static void Finish(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && behaviours.Remove(behaviour) && behaviour._onDestroy != null)
			{
				behaviour._onDestroy();
			}
			component._destroyed = true;
		}

		/// <summary>
		/// Unlike unloading a scene in Unity, no OnDestroy is called here; objects are only marked
		/// destroyed and the lists are emptied.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in gameObjects)
			{
				go._destroyed = true;
				foreach (Component component in go._components)
				{
					component._destroyed = true;
				}
			}
			gameObjects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			_toDestroy.Clear();
			Time.Reset();
			Input.Reset();
		}
	}
}
