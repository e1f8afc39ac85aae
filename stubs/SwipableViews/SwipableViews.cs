// Stand-in for the SwipableViews namespace, imported but unused by the game (a namespace needs a type to exist).
namespace SwipableViews
{
	internal class Marker
	{
	}
}
