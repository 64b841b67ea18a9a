using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CurveTools
    {
        // Topology of lines: the ends welded within tolerance give the points; branch {i} of pointLineIndex lists the
        // lines at point i, branch {j} of lineLinkedIndex the other lines sharing a point with line j, branch {j} of
        // lineInformation the points at the start and end of line j.
        public static void LineTopology(List<Line> lines, double tolerance, ref List<Point3d> points, ref DataTree<int> pointLineIndex, ref DataTree<int> lineLinkedIndex, ref DataTree<int> lineInformation)
        {
            var welded = points;
            int PointOf(Point3d p)
            {
                for (var i = 0; i < welded.Count; i++)
                {
                    if (welded[i].DistanceTo(p) <= tolerance) return i;
                }
                welded.Add(p);
                return welded.Count - 1;
            }
            var ends = lines.Select(l => new[] { PointOf(l.From), PointOf(l.To) }).ToList();
            var atPoint = Enumerable.Range(0, points.Count).Select(_ => new List<int>()).ToList();
            for (var j = 0; j < lines.Count; j++)
            {
                atPoint[ends[j][0]].Add(j);
                if (ends[j][1] != ends[j][0]) atPoint[ends[j][1]].Add(j);
            }
            for (var i = 0; i < points.Count; i++)
            {
                pointLineIndex.AddRange(atPoint[i], new GH_Path(i));
            }
            for (var j = 0; j < lines.Count; j++)
            {
                var linked = atPoint[ends[j][0]].Concat(atPoint[ends[j][1]]).Where(k => k != j).Distinct();
                lineLinkedIndex.AddRange(linked, new GH_Path(j));
                lineInformation.AddRange(ends[j], new GH_Path(j));
            }
        }
    }
}
