/*
 * Copies a GH_Structure of integers into a DataTree<int>. Without flatten the paths are kept; with
 * flatten, every branch is gathered into {0} in the structure's path order.
 */
using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace ELDEREX
{
    public static partial class GrasshopperTools
    {
        public static DataTree<int> GH_Structure_Int_to_DataTree(GH_Structure<GH_Integer> structure) => GH_Structure_Int_to_DataTree(structure, false);

        // Integers of a Grasshopper structure, branch by branch on the same paths, or all in {0} when flatten.
        public static DataTree<int> GH_Structure_Int_to_DataTree(GH_Structure<GH_Integer> structure, bool flatten)
        {
            var tree = new DataTree<int>();
            foreach (var path in structure.Paths)
            {
                var target = flatten ? new GH_Path(0) : path;
                // The branch is ensured before any items are added, so a source branch that is
                // empty or holds only null goo still appears, empty, in the tree.
                tree.EnsurePath(target);
                foreach (var goo in structure[path])
                {
                    if (goo != null)
                    {
                        tree.Add(goo.Value, target);
                    }
                }
            }
            return tree;
        }
    }
}
