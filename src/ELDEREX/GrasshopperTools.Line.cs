using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class GrasshopperTools
    {
        // Same paths and items; empty goo is left out.
        public static DataTree<Line> GH_Structure_Line_to_DataTree(this GH_Structure<GH_Line> structure)
        {
            var tree = new DataTree<Line>();
            foreach (var path in structure.Paths)
            {
                var branch = tree.EnsurePath(path);
                foreach (var line in structure[path])
                {
                    if (line != null) branch.Add(line.Value);
                }
            }
            return tree;
        }
    }
}
