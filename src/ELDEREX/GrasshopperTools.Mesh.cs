using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class GrasshopperTools
    {
        // The meshes of a tree, branch by branch, empty items left out.
        public static DataTree<Mesh> GH_Structure_Mesh_to_DataTree(GH_Structure<GH_Mesh> structure) => ToDataTree(structure, m => m.Value, m => m?.Value != null);
    }
}
