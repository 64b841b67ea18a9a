/*
 * Turns plain lists into Grasshopper trees whose branch paths are single indexes {i}, branch i
 * matching list or item i; the array form copies into a list and reuses the list-of-lists route.
 */
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel.Data;

namespace ELDEREX
{
    public static partial class Tools
    {
        // One branch {i} for the i-th list.
        public static DataTree<T> ListOfListsToDataTree<T>(List<List<T>> lists)
        {
            var tree = new DataTree<T>();
            for (var i = 0; i < lists.Count; i++)
            {
                // A null inner list is taken as empty instead of being passed on, so later lists
                // keep their index.
                tree.AddRange(lists[i] ?? new List<T>(), new GH_Path(i));
            }
            return tree;
        }

        // One branch {i} holding the i-th item.
        public static DataTree<T> ListToDataTree<T>(List<T> list)
        {
            var tree = new DataTree<T>();
            for (var i = 0; i < list.Count; i++)
            {
                tree.Add(list[i], new GH_Path(i));
            }
            return tree;
        }

        public static DataTree<T> TabOfListToDataTree<T>(List<T>[] lists) => ListOfListsToDataTree(new List<List<T>>(lists));
    }
}
