using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Dowels pinning a stack of slices together: the regions of the layers make a graph whose links join a region to
    /// a region of the next layer; a dowel (a line along the stack, length long) runs through the layers it spans at a
    /// candidate point lying in a region of each of them at least radius from its edges, and serves the links between
    /// those regions. Layers are taken in runs as long as a dowel, each run sharing its first layer with the previous one,
    /// so that every pair of neighbouring layers is crossed; in a run the candidates go deepest inside first, at least
    /// minDistance apart (also from the previous run's dowels, which share a layer), while one of their links has fewer
    /// than maxNumber dowels.
    /// </summary>
    public static class RegionGraphDowelSolver
    {
        public static List<Line> Solve(SliceAssembly assembly, List<Point3d> points, double radius, double length, int maxNumber, double minDistance)
        {
            var lines = new List<Line>();
            var layers = assembly.Layers;
            if (layers.Count < 2 || points == null || points.Count == 0 || maxNumber < 1 || !(assembly.Thickness > 0))
            {
                return lines;
            }
            var run = Math.Min(layers.Count, Math.Max(2, (int)Math.Ceiling(length / assembly.Thickness - 1e-9)));
            var paths = layers.Select(l => l.Regions.Select(r => r.ToPaths(l.Plane)).ToList()).ToList();
            var counts = new Dictionary<(int, int, int), int>();
            var previous = new List<Point3d>();
            for (var a = 0; ; a += run - 1)
            {
                var start = Math.Min(a, layers.Count - run);
                var candidates = new List<(Point3d Point, int[] Regions, double Clearance)>();
                foreach (var p in points)
                {
                    var regions = new int[run];
                    var clearance = double.MaxValue;
                    for (var k = 0; k < run && clearance >= radius; k++)
                    {
                        regions[k] = RegionAt(layers[start + k].Plane, paths[start + k], p, out var c);
                        clearance = regions[k] < 0 ? -1 : Math.Min(clearance, c);
                    }
                    if (clearance >= radius) candidates.Add((p, regions, clearance));
                }
                var placed = new List<Point3d>();
                foreach (var (p, regions, _) in candidates.OrderByDescending(c => c.Clearance))
                {
                    if (placed.Concat(previous).Any(q => q.DistanceTo(p) < minDistance)) continue;
                    var links = Enumerable.Range(0, run - 1).Select(k => (start + k, regions[k], regions[k + 1])).ToList();
                    if (links.All(l => counts.TryGetValue(l, out var c) && c >= maxNumber)) continue;
                    foreach (var l in links)
                    {
                        counts[l] = counts.TryGetValue(l, out var c) ? c + 1 : 1;
                    }
                    placed.Add(p);
                    var low = layers[start].Plane;
                    var high = layers[start + run - 1].Plane;
                    var axis = low.ZAxis;
                    var middle = p + axis * (((low.Origin + (Vector3d)high.Origin) / 2 - p) * axis);
                    lines.Add(new Line(middle - axis * (length / 2), middle + axis * (length / 2)));
                }
                if (start + run >= layers.Count) break;
                previous = placed;
            }
            return lines;
        }

        // The region of the layer (even-odd over its curves) holding the point projected on the layer's plane, with the
        // point's distance to that region's edges; -1 when none holds it.
        private static int RegionAt(Plane plane, List<PathsD> regions, Point3d point, out double clearance)
        {
            plane.ClosestParameter(point, out var u, out var v);
            var q = new PointD(u, v);
            clearance = 0;
            for (var r = 0; r < regions.Count; r++)
            {
                var inside = regions[r].Count(path => Clipper.PointInPolygon(q, path) == PointInPolygonResult.IsInside) % 2 == 1;
                if (!inside) continue;
                clearance = double.MaxValue;
                foreach (var path in regions[r])
                {
                    for (var i = 0; i < path.Count; i++)
                    {
                        clearance = Math.Min(clearance, Distance(q, path[i], path[(i + 1) % path.Count]));
                    }
                }
                return r;
            }
            return -1;
        }

        private static double Distance(PointD p, PointD a, PointD b)
        {
            double dx = b.x - a.x, dy = b.y - a.y;
            var l2 = dx * dx + dy * dy;
            var t = l2 > 0 ? Math.Max(0, Math.Min(1, ((p.x - a.x) * dx + (p.y - a.y) * dy) / l2)) : 0;
            double ex = a.x + t * dx - p.x, ey = a.y + t * dy - p.y;
            return Math.Sqrt(ex * ex + ey * ey);
        }
    }
}
