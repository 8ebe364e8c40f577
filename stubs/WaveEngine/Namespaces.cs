// Stand-in for Wave Engine 2.x (not served by any registry): namespaces that src/ imports but takes
// nothing from. A namespace only exists in an assembly through a type, so each holds an empty marker.
namespace WaveEngine.Components.Cameras3D
{
    internal static class NamespaceMarker
    {
    }
}

namespace WaveEngine.Components.Effects
{
    internal static class NamespaceMarker
    {
    }
}

namespace WaveEngine.Components.Shared.Graphics3D
{
    internal static class NamespaceMarker
    {
    }
}

namespace WaveEngine.Components.UI
{
    internal static class NamespaceMarker
    {
    }
}

namespace WaveEngine.Framework.UI
{
    internal static class NamespaceMarker
    {
    }
}
