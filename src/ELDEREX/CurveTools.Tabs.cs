using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CurveTools
    {
        // Closed polylines (faces of a polyhedron) turned so that two faces sharing an edge go along it in opposite
        // directions: starting from the first face of each connected group, neighbours going the same way as their
        // already oriented neighbour are reversed. Curves that are not polylines are given back unchanged.
        public static List<Curve> OrientPolylinesConsistently(List<Curve> curves, double tolerance)
        {
            var polylines = curves.Select(c => c != null && c.TryGetPolyline(out var pl) ? pl : null).ToList();
            var result = curves.Select(c => c?.DuplicateCurve()).ToList();
            var done = new bool[curves.Count];
            for (var start = 0; start < curves.Count; start++)
            {
                if (done[start] || polylines[start] == null) continue;
                done[start] = true;
                var queue = new Queue<int>();
                queue.Enqueue(start);
                while (queue.Count > 0)
                {
                    var i = queue.Dequeue();
                    var a = polylines[i];
                    for (var k = 0; k < curves.Count; k++)
                    {
                        if (done[k] || polylines[k] == null) continue;
                        var direction = SharedEdgeDirection(a, polylines[k], tolerance);
                        if (direction == 0) continue;
                        if (direction > 0)
                        {
                            polylines[k].Reverse();
                            result[k].Reverse();
                        }
                        done[k] = true;
                        queue.Enqueue(k);
                    }
                }
            }
            return result;
        }

        // 1 when the polylines share an edge gone along the same way, -1 the opposite way, 0 when they share none.
        private static int SharedEdgeDirection(Polyline a, Polyline b, double tolerance)
        {
            for (var i = 0; i < a.Count - 1; i++)
            {
                for (var j = 0; j < b.Count - 1; j++)
                {
                    if (a[i].DistanceTo(b[j]) <= tolerance && a[i + 1].DistanceTo(b[j + 1]) <= tolerance) return 1;
                    if (a[i].DistanceTo(b[j + 1]) <= tolerance && a[i + 1].DistanceTo(b[j]) <= tolerance) return -1;
                }
            }
            return 0;
        }
    }
}
