// Stand-in for RhinoCommon: namespaces that the plug-in imports but calls nothing from.
namespace Rhino.UI
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Rhino.Render.ChangeQueue
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Rhino.Render.DataSources
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Rhino.NodeInCode
{
    internal static class NamespacePlaceholder
    {
    }
}
