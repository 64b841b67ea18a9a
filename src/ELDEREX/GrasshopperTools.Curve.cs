using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class GrasshopperTools
    {
        // Same paths and items; empty goo becomes null.
        public static DataTree<Curve> GH_Structure_Curve_to_DataTree(this GH_Structure<GH_Curve> structure) => ToDataTree(structure, c => c?.Value);
    }
}
