// Stand-in for Modules.Sound (a sound module): the game only imports the namespace, so it holds nothing.
namespace Modules.Sound
{
	// A namespace with no type does not reach other assemblies; this marker makes `using Modules.Sound;` resolve.
	internal static class NamespaceMarker
	{
	}
}
