using System;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace ELDEREX
{
    public static partial class GrasshopperTools
    {
        // The same branches (paths and items) as a DataTree.
        public static DataTree<IGH_GeometricGoo> GH_Structure_GeometricGoo_to_DataTree(GH_Structure<IGH_GeometricGoo> structure) => ToDataTree(structure, g => g);

        // Same paths and items, each goo taken out by value; goo that keep refuses is left out.
        internal static DataTree<T> ToDataTree<TGoo, T>(GH_Structure<TGoo> structure, Func<TGoo, T> value, Func<TGoo, bool> keep = null) where TGoo : IGH_Goo
        {
            var tree = new DataTree<T>();
            foreach (var path in structure.Paths)
            {
                tree.EnsurePath(path).AddRange(structure[path].Where(g => keep == null || keep(g)).Select(value));
            }
            return tree;
        }
    }
}
