// Stand-in for the MiniJSON namespace, imported but unused by the game (a namespace needs a type to exist).
namespace MiniJSON
{
	internal class Marker
	{
	}
}
