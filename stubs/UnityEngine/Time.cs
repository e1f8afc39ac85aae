// Stand-in for Unity's Time, advanced by FrameStepper.Step.
namespace UnityEngine
{
	public static class Time
	{
		internal static double _time;

		public static float deltaTime { get; private set; }
		public static float time { get { return (float)_time; } }
		public static float timeSinceLevelLoad { get { return (float)_time; } }
		/// <summary>
		/// Fixed at Unity's default of 0.02 and read-only; Unity lets it be set.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static int frameCount { get; private set; }

		internal static void Advance(float delta)
		{
			deltaTime = delta;
			_time += delta;
			frameCount++;
		}

		internal static void Reset()
		{
			deltaTime = 0f;
			_time = 0;
			frameCount = 0;
		}
	}
}
