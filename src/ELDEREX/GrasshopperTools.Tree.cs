using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace ELDEREX
{
    public static partial class GrasshopperTools
    {
        // The same branches (paths and items) as a DataTree.
        public static DataTree<IGH_GeometricGoo> GH_Structure_GeometricGoo_to_DataTree(GH_Structure<IGH_GeometricGoo> structure)
        {
            var tree = new DataTree<IGH_GeometricGoo>();
            foreach (var path in structure.Paths)
            {
                tree.AddRange(structure.get_Branch(path), path);
            }
            return tree;
        }
    }
}
