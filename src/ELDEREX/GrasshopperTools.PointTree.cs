using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class GrasshopperTools
    {
        // Same paths and items, the points taken out of their goo.
        public static DataTree<Point3d> GH_Structure_Point_to_DataTree(GH_Structure<GH_Point> structure)
        {
            var tree = new DataTree<Point3d>();
            foreach (var path in structure.Paths)
            {
                var branch = tree.EnsurePath(path);
                foreach (var goo in structure[path])
                {
                    if (goo != null)
                    {
                        branch.Add(goo.Value);
                    }
                }
            }
            return tree;
        }
    }
}
