// Stand-in for Unity's Input (one finger and key taps), fed by the host and the tests.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	/// <summary>
	/// Unity's Touch also has deltaPosition, deltaTime, tapCount and more; only these three exist
	/// here.
	/// </summary>
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		private enum EventKind { Began, Moved, Ended }

		private struct TouchEvent
		{
			public EventKind kind;
			public Vector2 position;
		}

		private static Queue<TouchEvent> _touchEvents = new Queue<TouchEvent>();
		private static Queue<KeyCode> _keyEvents = new Queue<KeyCode>();
		private static bool _touching;
		private static Touch _touch;
		private static KeyCode _key = KeyCode.None;

		public static void QueueTouchBegan(Vector2 pixelPos)
		{
			_touchEvents.Enqueue(new TouchEvent { kind = EventKind.Began, position = pixelPos });
		}

		public static void QueueTouchMoved(Vector2 pixelPos)
		{
			_touchEvents.Enqueue(new TouchEvent { kind = EventKind.Moved, position = pixelPos });
		}

		public static void QueueTouchEnded()
		{
			_touchEvents.Enqueue(new TouchEvent { kind = EventKind.Ended });
		}

		// A queued key is pressed and released within one frame.
		public static void QueueKeyUp(KeyCode key)
		{
			_keyEvents.Enqueue(key);
		}

		public static Touch[] touches { get { return _touching ? new Touch[] { _touch } : new Touch[0]; } }

		/// <summary>
		/// Only GetKeyUp exists here; Unity's Input also has GetKey and GetKeyDown.
		/// </summary>
		public static bool GetKeyUp(KeyCode key)
		{
			return _key == key && key != KeyCode.None;
		}

		internal static void BeginFrame()
		{
			_key = _keyEvents.Count > 0 ? _keyEvents.Dequeue() : KeyCode.None;
			if (_touching && (_touch.phase == TouchPhase.Ended || _touch.phase == TouchPhase.Canceled))
			{
				_touching = false;
			}
			_touch.phase = TouchPhase.Stationary;
			if (_touchEvents.Count == 0)
			{
				return;
			}
			TouchEvent e = _touchEvents.Dequeue();
			if (e.kind == EventKind.Began)
			{
				_touching = true;
				_touch = new Touch { fingerId = 0, position = e.position, phase = TouchPhase.Began };
			}
			else if (e.kind == EventKind.Moved)
			{
				_touch.position = e.position;
				_touch.phase = TouchPhase.Moved;
			}
			else
			{
				_touch.phase = TouchPhase.Ended;
			}
		}

		internal static void Reset()
		{
			_touchEvents.Clear();
			_keyEvents.Clear();
			_touching = false;
			_touch = new Touch();
			_key = KeyCode.None;
		}
	}
}
