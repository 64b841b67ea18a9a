using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class GrasshopperTools
    {
        // The meshes of a tree, branch by branch, empty items left out.
        public static DataTree<Mesh> GH_Structure_Mesh_to_DataTree(GH_Structure<GH_Mesh> structure)
        {
            var tree = new DataTree<Mesh>();
            foreach (var path in structure.Paths)
            {
                var branch = tree.EnsurePath(path);
                foreach (var mesh in structure[path])
                {
                    if (mesh?.Value != null) branch.Add(mesh.Value);
                }
            }
            return tree;
        }
    }
}
