/*
 * Builds a shared point, edge and face topology from closed cell curves in one pass. Each cell is
 * split into straight sides, and the side ends are merged through a hash grid whose cube size is
 * the tolerance, so nearby corners of different cells get one index. A side is keyed by its sorted
 * pair of point indexes, so cells sharing a side get the same edge, and the first side met is kept
 * as its curve.
 */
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
        // Topology of closed cells sharing corners and sides: corners closer than tolerance are one point, a side
        // between the same two points is one edge. Polylines give their segments, other curves their own segments.
        // Trees have one branch per cell ({f}) or per edge ({e}).
        public static void TopologyOfConnectedCurveCells(List<Curve> cells, double tolerance,
            out List<Point3d> points, out DataTree<int> facePoints, out List<Curve> edges, out DataTree<int> edgePoints,
            out DataTree<int> faceEdges, out DataTree<int> edgeFaces)
        {
            points = new List<Point3d>();
            edges = new List<Curve>();
            facePoints = new DataTree<int>();
            edgePoints = new DataTree<int>();
            faceEdges = new DataTree<int>();
            edgeFaces = new DataTree<int>();
            // The cube size is never below 1e-9, so a zero or negative tolerance still gives a
            // usable divisor.
            var size = Math.Max(tolerance, 1e-9);
            var grid = new Dictionary<(long, long, long), List<int>>();
            var edgeIndex = new Dictionary<(int, int), int>();
            for (var f = 0; f < cells.Count; f++)
            {
                var path = new GH_Path(f);
                // Paths are made first, so a null cell or a cell whose sides all collapse still
                // has its branch {f}.
                facePoints.EnsurePath(path);
                faceEdges.EnsurePath(path);
                if (cells[f] == null)
                {
                    continue;
                }
                foreach (var side in Sides(cells[f]))
                {
                    var a = PointIndex(side.PointAtStart, points, grid, size, tolerance);
                    var b = PointIndex(side.PointAtEnd, points, grid, size, tolerance);
                    // A side whose two ends merge into one point is dropped and adds neither a
                    // corner nor an edge.
                    if (a == b)
                    {
                        continue;
                    }
                    // Only the start of each side is added, and around a closed cell each end
                    // repeats the next start, so each corner is listed once, in order.
                    facePoints.Add(a, path);
                    // For example, sides 3→7 and 7→3 both give key (3, 7), so the edge is shared
                    // and edgeFaces {e} lists both cells.
                    var key = (Math.Min(a, b), Math.Max(a, b));
                    if (!edgeIndex.TryGetValue(key, out var e))
                    {
                        e = edges.Count;
                        edgeIndex[key] = e;
                        edges.Add(side);
                        edgePoints.AddRange(new[] { a, b }, new GH_Path(e));
                    }
                    faceEdges.Add(e, path);
                    edgeFaces.Add(f, new GH_Path(e));
                }
            }
        }

        private static IEnumerable<Curve> Sides(Curve cell)
        {
            if (cell.TryGetPolyline(out var polyline))
            {
                return polyline.GetSegments().Select(s => (Curve)new LineCurve(s));
            }
            return cell.DuplicateSegments();
        }

        private static int PointIndex(Point3d point, List<Point3d> points, Dictionary<(long, long, long), List<int>> grid, double size, double tolerance)
        {
            // For example, with size 0.1 the point (0.25, -0.01, 0) falls in cell (2, -1, 0).
            // Because size is at least the tolerance, any stored point within tolerance lies in
            // one of the 27 cells scanned.
            var (x, y, z) = ((long)Math.Floor(point.X / size), (long)Math.Floor(point.Y / size), (long)Math.Floor(point.Z / size));
            for (var i = x - 1; i <= x + 1; i++)
            {
                for (var j = y - 1; j <= y + 1; j++)
                {
                    for (var k = z - 1; k <= z + 1; k++)
                    {
                        if (grid.TryGetValue((i, j, k), out var near))
                        {
                            foreach (var n in near.Where(n => points[n].DistanceTo(point) <= tolerance))
                            {
                                // The first stored point within tolerance is reused rather than
                                // the nearest one, so the result depends on the order in which
                                // corners are met.
                                return n;
                            }
                        }
                    }
                }
            }
            if (!grid.TryGetValue((x, y, z), out var bucket))
            {
                grid[(x, y, z)] = bucket = new List<int>();
            }
            bucket.Add(points.Count);
            points.Add(point);
            return points.Count - 1;
        }
    }
}
