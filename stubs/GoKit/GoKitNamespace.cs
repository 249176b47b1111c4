// Stand-in for the GoKit tweening library's `GoKit` namespace, which the code only imports; the tween types themselves are global.
namespace GoKit
{
	internal static class NamespaceMarker
	{
	}
}
