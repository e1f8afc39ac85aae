// Stand-in for Unity's MonoBehaviour and Coroutine.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal Action _start;
		internal Action _update;
		internal Action _lateUpdate;
		internal Action _onDestroy;
		internal bool _started;

		// Finds the life-cycle methods (any access level, no parameters) and calls Awake.
		internal void Attach()
		{
			_start = Find("Start");
			_update = Find("Update");
			_lateUpdate = Find("LateUpdate");
			_onDestroy = Find("OnDestroy");
			Action awake = Find("Awake");
			if (awake != null)
			{
				awake();
			}
		}

		private Action Find(string methodName)
		{
			for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method != null && method.ReturnType == typeof(void))
				{
					return (Action)Delegate.CreateDelegate(typeof(Action), this, method);
				}
			}
			return null;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			FrameStepper.coroutines.Add(coroutine);
			coroutine.Resume();
			return coroutine;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour _owner;
		internal bool _done;
		private Coroutine _waiter;
		private IEnumerator _routine;
		private int _lastFrame;
		private object _waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_routine = routine;
		}

		// True once the awaited thing is over; never in the frame of the last yield.
		internal bool ready
		{
			get
			{
				if (Time.frameCount <= _lastFrame)
				{
					return false;
				}
				if (_waitFor is Coroutine)
				{
					return ((Coroutine)_waitFor)._done;
				}
				if (_waitFor is WWW)
				{
					return ((WWW)_waitFor).isDone;
				}
				return true;
			}
		}

		internal void Resume()
		{
			if (!_routine.MoveNext())
			{
				_done = true;
				// A coroutine waiting for this one goes on in the same frame.
				if (_waiter != null && !_waiter._done)
				{
					_waiter.Resume();
				}
				return;
			}
			_lastFrame = Time.frameCount;
			_waitFor = _routine.Current;
			if (_waitFor is Coroutine)
			{
				((Coroutine)_waitFor)._waiter = this;
			}
		}
	}
}
