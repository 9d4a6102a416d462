// Stand-in for namespaces of libraries and old folders that src names only in `using` lines (Match3,
// SimpleJSON, Ticker, FeatureManagement, Spine, strange's signals, Assets.Scripts.Match3.Features): no
// type of theirs is used, so each holds one internal marker type only so that the namespace exists.
namespace Match3
{
	internal static class NamespaceMarker { }
}

namespace SimpleJSON
{
	internal static class NamespaceMarker { }
}

namespace Ticker
{
	internal static class NamespaceMarker { }
}

namespace FeatureManagement
{
	internal static class NamespaceMarker { }
}

namespace Spine
{
	internal static class NamespaceMarker { }
}

namespace strange.extensions.signal.impl
{
	internal static class NamespaceMarker { }
}

namespace Assets.Scripts.Match3.Features
{
	internal static class NamespaceMarker { }
}
