/*
 * Turns nested lists into Grasshopper goo. ConvertToGHDataStructure gives inner list i its own
 * branch {i}, and ConvertTOGHCurveList wraps each polyline as curve goo, one output per input.
 */
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class GrasshopperTools
    {
        // Branch {i} holds the items of list i as goo (polylines as curves).
        public static GH_Structure<IGH_Goo> ConvertToGHDataStructure<T>(List<List<T>> lists)
        {
            var structure = new GH_Structure<IGH_Goo>();
            for (var i = 0; i < lists.Count; i++)
            {
                var path = new GH_Path(i);
                structure.EnsurePath(path);
                // A null inner list still leaves its branch in place, empty, because EnsurePath
                // ran first; three lists with a null middle one give {0}, {1} (empty) and {2}.
                foreach (var item in lists[i] ?? new List<T>())
                {
                    structure.Append(GH_Convert.ToGoo(item is Polyline polyline ? new PolylineCurve(polyline) : (object)item), path);
                }
            }
            return structure;
        }

        public static List<GH_Curve> ConvertTOGHCurveList(List<Polyline> polylines)
        {
            // A null polyline stays a null entry, so output positions match the input.
            return polylines.Select(p => p == null ? null : new GH_Curve(new PolylineCurve(p))).ToList();
        }
    }
}
