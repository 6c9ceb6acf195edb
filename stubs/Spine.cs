// Stands in for the Spine runtime (skeletal animation): the game only imports the namespace,
// and a namespace needs a type to exist.
namespace Spine
{
	internal class Placeholder { }
}
