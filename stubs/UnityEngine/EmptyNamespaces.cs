// Stand-in for Unity's SceneManagement, Purchasing and Audio namespaces, of which the game uses nothing.
namespace UnityEngine.SceneManagement
{
	internal class Placeholder
	{
	}
}

namespace UnityEngine.Purchasing
{
	internal class Placeholder
	{
	}
}

namespace UnityEngine.Audio
{
	internal class Placeholder
	{
	}
}
