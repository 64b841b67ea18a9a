using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class GrasshopperTools
    {
        // Same paths and items; empty goo is left out.
        public static DataTree<Line> GH_Structure_Line_to_DataTree(this GH_Structure<GH_Line> structure) => ToDataTree(structure, l => l.Value, l => l != null);
    }
}
