// Stand-in for Unity's TrailRenderer and ParticleSystem (nothing is drawn).
namespace UnityEngine
{
	public sealed class TrailRenderer : Component
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;

		public void Clear()
		{
		}
	}

	public sealed class ParticleSystem : Component
	{
		public void Play(bool withChildren = true)
		{
		}

		public void Stop(bool withChildren = true)
		{
		}
	}
}
