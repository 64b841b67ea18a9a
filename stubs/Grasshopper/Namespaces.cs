// Stand-in for Grasshopper's SDK: namespaces that the files import but take nothing from.

namespace Grasshopper.GUI
{
    /// <summary>
    /// Empty here. The real Grasshopper namespaces declare the SDK's types.
    /// </summary>
    internal static class NamespaceAnchor
    {
    }
}

namespace Grasshopper.GUI.Canvas
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Grasshopper.GUI.HTML
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Grasshopper.Documentation
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Grasshopper.Kernel.Attributes
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Grasshopper.Kernel.Geometry
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Grasshopper.Kernel.Geometry.Delaunay
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Grasshopper.Kernel.Geometry.SpatialTrees
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Grasshopper.Rhinoceros
{
    internal static class NamespaceAnchor
    {
    }
}

namespace GH_IO
{
    internal static class NamespaceAnchor
    {
    }
}
