using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class GrasshopperTools
    {
        // The same tree with the meshes themselves (null for empty items).
        public static DataTree<Mesh> GH_Structure_Mesh_to_DataTree(GH_Structure<GH_Mesh> structure)
        {
            var tree = new DataTree<Mesh>();
            foreach (var path in structure.Paths)
            {
                var branch = tree.EnsurePath(path);
                foreach (var mesh in structure[path])
                {
                    branch.Add(mesh?.Value);
                }
            }
            return tree;
        }
    }
}
