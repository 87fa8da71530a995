// Stand-in for DG.Tweening (DOTween): the game only imports the namespace, so it holds nothing.
namespace DG.Tweening
{
	// A namespace with no type does not reach other assemblies; this marker makes `using DG.Tweening;` resolve.
	internal static class NamespaceMarker
	{
	}
}
