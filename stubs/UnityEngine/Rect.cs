// Stand-in for Unity's Rect.
namespace UnityEngine
{
	public struct Rect
	{
		private float _x;
		private float _y;
		private float _width;
		private float _height;

		public Rect(float x, float y, float width, float height)
		{
			_x = x;
			_y = y;
			_width = width;
			_height = height;
		}

		public float x { get { return _x; } set { _x = value; } }
		/// <summary>
		/// y has no setter here, though Unity's Rect lets y be set.
		/// </summary>
		public float y { get { return _y; } }
		public float width { get { return _width; } set { _width = value; } }
		public float height { get { return _height; } set { _height = value; } }

		public float xMin { get { return _x; } }
		public float yMin { get { return _y; } }
		public float xMax { get { return _x + _width; } }
		public float yMax { get { return _y + _height; } }

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
	}
}
