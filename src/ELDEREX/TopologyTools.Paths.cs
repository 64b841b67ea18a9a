using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class TopologyTools
    {
        // Paths through a network of lines (topology as given by CurveTools.LineTopology), each line used once: from
        // a line taken at random a path grows at its end, then at its start, by a random unused line at that point
        // whose angle with the last line (between the two lines at the point, 180° when straight) is within
        // [minAngle, maxAngle], until it has maxSegments lines. A point is passed through by at most maxConnections
        // paths. Returns the polylines and, branch {k}, the lines of path k.
        public static Tuple<List<Polyline>, DataTree<int>> MakePathsOnTopology(List<Point3d> points, DataTree<int> pointLineIndex, DataTree<int> lineLinkedIndex,
            DataTree<int> lineInformation, int maxSegments, double minAngle, double maxAngle, int maxConnections, int seed)
        {
            var random = new Random(seed);
            var lineCount = lineInformation.BranchCount;
            var ends = Enumerable.Range(0, lineCount).Select(j => lineInformation.Branch(new GH_Path(j))).ToList();
            var used = new bool[lineCount];
            var passes = new int[points.Count];
            var order = Enumerable.Range(0, lineCount).OrderBy(_ => random.Next()).ToList();
            var polylines = new List<Polyline>();
            var pathLines = new DataTree<int>();
            foreach (var first in order)
            {
                if (used[first])
                {
                    continue;
                }
                used[first] = true;
                var path = new List<int> { ends[first][0], ends[first][1] };
                var lines = new List<int> { first };
                for (var side = 0; side < 2; side++)
                {
                    while (lines.Count < maxSegments)
                    {
                        int at = path[path.Count - 1], before = path[path.Count - 2];
                        if (passes[at] >= maxConnections)
                        {
                            break;
                        }
                        var candidates = pointLineIndex.Branch(new GH_Path(at)).Where(k => !used[k]).Where(k =>
                        {
                            var next = ends[k][0] == at ? ends[k][1] : ends[k][0];
                            var angle = Vector3d.VectorAngle(points[before] - points[at], points[next] - points[at]);
                            return angle >= minAngle - 1e-9 && angle <= maxAngle + 1e-9;
                        }).ToList();
                        if (candidates.Count == 0)
                        {
                            break;
                        }
                        var chosen = candidates[random.Next(candidates.Count)];
                        used[chosen] = true;
                        passes[at]++;
                        path.Add(ends[chosen][0] == at ? ends[chosen][1] : ends[chosen][0]);
                        lines.Add(chosen);
                    }
                    path.Reverse();
                    lines.Reverse();
                }
                pathLines.AddRange(lines, new GH_Path(polylines.Count));
                polylines.Add(new Polyline(path.Select(i => points[i])));
            }
            return Tuple.Create(polylines, pathLines);
        }
    }
}
