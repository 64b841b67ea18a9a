using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Rhino;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Roofs over a planar region ("sand dunes"): each roof point stands tan(angle) times its distance to the region's
    /// outline above the region's plane, the distance being that of the inward offsets of the outline (Clipper2) with
    /// round joins (type 0: a constant slope, as sand lies), mitred joins (type 1: an angular hip roof, the straight
    /// skeleton) or square joins (type 2). The roof is meshed band by band between offsets a small step apart, each
    /// top up to where its last offset vanishes. Also the region's medial axis (the Voronoi edges of the outline's
    /// points between parts of the outline that are not neighbours) and the lines that go from the outline, square to
    /// it, up to the roof's ridge.
    /// </summary>
    public static class Roof
    {
        private const double Size = 1e7;

        private sealed class Region
        {
            internal Plane Plane;
            internal double U0, V0, Scale, Step;
            internal Paths64 Outline = new Paths64();
            internal readonly List<Curve> Curves = new List<Curve>();
            internal readonly List<(double Distance, Paths64 Paths)> Levels = new List<(double, Paths64)>();

            internal Point3d World(double x, double y, double z) => Plane.PointAt(x / Scale + U0, y / Scale + V0, z);

            internal Point64 Local(Point3d p)
            {
                Plane.ClosestParameter(p, out var u, out var v);
                return new Point64((long)Math.Round((u - U0) * Scale), (long)Math.Round((v - V0) * Scale));
            }
        }

        // The closed curves lying in the plane, joined even-odd: holes are the curves inside an odd number of others.
        private static Region MakeRegion(IEnumerable<Curve> curves, Plane plane, double tolerance)
        {
            var closed = curves.Where(c => c != null && c.IsClosed).ToList();
            var box = BoundingBox.Empty;
            foreach (var c in closed) box.Union(c.GetBoundingBox(plane));
            var diagonal = box.IsValid ? box.Diagonal.Length : 0;
            if (!(diagonal > 0))
            {
                return null;
            }
            var region = new Region { Plane = plane, U0 = box.Min.X, V0 = box.Min.Y, Scale = Size / diagonal, Step = diagonal / 200 };
            var paths = new Paths64();
            foreach (var c in closed)
            {
                var polyline = CurveTools.ToPolylineWithin(c, diagonal / 2000);
                if (polyline.All(p => Math.Abs(plane.DistanceTo(p)) <= tolerance + diagonal * 1e-4))
                {
                    paths.Add(new Path64(polyline.Select(region.Local)));
                    region.Curves.Add(c);
                }
            }
            region.Outline = Clipper.Union(paths, FillRule.EvenOdd);
            return region.Outline.Count > 0 ? region : null;
        }

        private static Paths64 Offset(Region region, Paths64 paths, double distance, JoinType join)
        {
            return Clipper.InflatePaths(paths, -distance * region.Scale, join, EndType.Polygon, 100, Size / 4000);
        }

        // Each outline with its holes, islands inside holes on their own.
        private static List<Paths64> Components(Paths64 paths)
        {
            var tree = new PolyTree64();
            Clipper.BooleanOp(ClipType.Union, paths, null, tree, FillRule.NonZero);
            var result = new List<Paths64>();
            void Walk(PolyPath64 node)
            {
                for (var i = 0; i < node.Count; i++)
                {
                    var outer = node[i];
                    var component = new Paths64 { outer.Polygon };
                    for (var j = 0; j < outer.Count; j++)
                    {
                        component.Add(outer[j].Polygon);
                        Walk(outer[j]);
                    }
                    result.Add(component);
                }
            }
            Walk(tree);
            return result;
        }

        // The roof mesh; the region keeps its offsets (levels) for the ridge lines.
        private static Mesh RoofMesh(Region region, JoinType join, double slope)
        {
            var mesh = new Mesh();
            var index = new Dictionary<Point64, int>();
            void Triangles(Paths64 area, HashSet<Point64> upper, double low, double high)
            {
                if (area.Count == 0 || Clipper.Triangulate(area, out var triangles, true) != TriangulateResult.success)
                {
                    return;
                }
                foreach (var t in triangles.Where(t => t.Count == 3))
                {
                    var ids = t.Select(p =>
                    {
                        if (!index.TryGetValue(p, out var id))
                        {
                            id = mesh.Vertices.Add(region.World(p.X, p.Y, slope * (upper.Contains(p) ? high : low)));
                            index[p] = id;
                        }
                        return id;
                    }).ToArray();
                    if (ids.Distinct().Count() < 3) continue;
                    if (Clipper.Area(t) > 0) mesh.Faces.AddFace(ids[0], ids[1], ids[2]);
                    else mesh.Faces.AddFace(ids[0], ids[2], ids[1]);
                }
            }
            HashSet<Point64> Points(Paths64 paths) => new HashSet<Point64>(paths.SelectMany(p => p));
            var current = region.Outline;
            var distance = 0.0;
            region.Levels.Add((0, current));
            while (current.Count > 0 && region.Levels.Count < 100000)
            {
                var nextDistance = distance + region.Step;
                var next = Offset(region, region.Outline, nextDistance, join);
                var rising = new Paths64();
                foreach (var component in Components(current))
                {
                    if (Clipper.Intersect(component, next, FillRule.NonZero).Count > 0)
                    {
                        rising.AddRange(component);
                        continue;
                    }
                    // A top: the largest inward offset of it that is not empty, by halving.
                    double lo = 0, hi = region.Step;
                    for (var k = 0; k < 16; k++)
                    {
                        var mid = (lo + hi) / 2;
                        if (Offset(region, component, mid, join).Count > 0) lo = mid;
                        else hi = mid;
                    }
                    var top = lo > 0 ? Offset(region, component, lo, join) : new Paths64();
                    Triangles(Clipper.Difference(component, top, FillRule.NonZero), Points(top), distance, distance + lo);
                    Triangles(top, Points(top), distance + lo, distance + lo);
                }
                Triangles(Clipper.Difference(rising, next, FillRule.NonZero), Points(next), distance, nextDistance);
                if (next.Count > 0) region.Levels.Add((nextDistance, next));
                current = next;
                distance = nextDistance;
            }
            mesh.Normals.ComputeNormals();
            return mesh;
        }

        // Distance of a point of the plane to the outline as the offsets measure it: the last offset around the point
        // plus the point's distance to that offset.
        private static double OffsetDistance(Region region, Point64 p)
        {
            bool Inside(Paths64 paths) => paths.Count(path => Clipper.PointInPolygon(p, path) != PointInPolygonResult.IsOutside) % 2 == 1;
            if (!Inside(region.Outline))
            {
                return -1;
            }
            int lo = 0, hi = region.Levels.Count - 1;
            while (lo < hi)
            {
                var mid = (lo + hi + 1) / 2;
                if (Inside(region.Levels[mid].Paths)) lo = mid;
                else hi = mid - 1;
            }
            var (distance, level) = region.Levels[lo];
            return distance + DistanceToPaths(p, level) / region.Scale;
        }

        private static double DistanceToPaths(Point64 p, Paths64 paths)
        {
            var best = double.MaxValue;
            foreach (var path in paths)
            {
                for (var i = 0; i < path.Count; i++)
                {
                    Point64 a = path[i], b = path[(i + 1) % path.Count];
                    double dx = b.X - a.X, dy = b.Y - a.Y, len = dx * dx + dy * dy;
                    var t = len > 0 ? Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len)) : 0;
                    double ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y;
                    best = Math.Min(best, Math.Sqrt(ex * ex + ey * ey));
                }
            }
            return best;
        }

        // The outline with points at most `spacing` apart, each with its loop and its length along the loop.
        private static Paths64 Densify(Paths64 paths, double spacing, Dictionary<Point64, (int Loop, double At, double Length)> where)
        {
            var result = new Paths64();
            for (var l = 0; l < paths.Count; l++)
            {
                var path = paths[l];
                var dense = new Path64();
                var at = new List<double>();
                var length = 0.0;
                for (var i = 0; i < path.Count; i++)
                {
                    Point64 a = path[i], b = path[(i + 1) % path.Count];
                    var segment = Math.Sqrt((double)(b.X - a.X) * (b.X - a.X) + (double)(b.Y - a.Y) * (b.Y - a.Y));
                    var n = Math.Max(1, (int)Math.Ceiling(segment / spacing));
                    // Every other point put 2 units to the left (into the region), or the triangulation drops it as collinear.
                    var nx = segment > 0 ? -(b.Y - a.Y) / segment : 0;
                    var ny = segment > 0 ? (b.X - a.X) / segment : 0;
                    for (var k = 0; k < n; k++)
                    {
                        var shift = k % 2 == 1 ? 2 : 0;
                        dense.Add(new Point64(a.X + (double)(b.X - a.X) * k / n + shift * nx, a.Y + (double)(b.Y - a.Y) * k / n + shift * ny));
                        at.Add(length + segment * k / n);
                    }
                    length += segment;
                }
                for (var i = 0; i < dense.Count; i++) where[dense[i]] = (l, at[i], length);
                result.Add(dense);
            }
            return result;
        }

        // Edges between the circumcentres of neighbouring Delaunay triangles of the outline's points, kept where the two
        // points they stand between are far apart along the outline; joined into chains between branch points.
        private static List<PolyCurve> MedialAxis(Region region, double nodeTolerance)
        {
            var spacing = region.Step * region.Scale;
            var where = new Dictionary<Point64, (int Loop, double At, double Length)>();
            var dense = Densify(region.Outline, spacing, where);
            if (Clipper.Triangulate(dense, out var triangles, true) != TriangulateResult.success)
            {
                return new List<PolyCurve>();
            }
            triangles = new Paths64(triangles.Where(t => t.Count == 3));
            var centres = triangles.Select(t => Circumcentre(t[0], t[1], t[2])).ToList();
            var byEdge = new Dictionary<(Point64, Point64), List<int>>();
            for (var i = 0; i < triangles.Count; i++)
            {
                for (var k = 0; k < 3; k++)
                {
                    Point64 a = triangles[i][k], b = triangles[i][(k + 1) % 3];
                    var key = a.X < b.X || (a.X == b.X && a.Y < b.Y) ? (a, b) : (b, a);
                    if (!byEdge.TryGetValue(key, out var list)) byEdge[key] = list = new List<int>();
                    list.Add(i);
                }
            }
            var merge = Math.Max(nodeTolerance * region.Scale, spacing / 100);
            var nodes = new Dictionary<(long, long), int>();
            var points = new List<(double X, double Y)>();
            var links = new List<HashSet<int>>();
            int Node((double X, double Y) c)
            {
                var key = ((long)Math.Round(c.X / merge), (long)Math.Round(c.Y / merge));
                if (!nodes.TryGetValue(key, out var id))
                {
                    id = points.Count;
                    nodes[key] = id;
                    points.Add(c);
                    links.Add(new HashSet<int>());
                }
                return id;
            }
            bool InRegion((double X, double Y) c) => region.Outline.Count(path => Clipper.PointInPolygon(new Point64(c.X, c.Y), path) != PointInPolygonResult.IsOutside) % 2 == 1;
            foreach (var pair in byEdge.Where(e => e.Value.Count == 2))
            {
                if (!where.TryGetValue(pair.Key.Item1, out var a) || !where.TryGetValue(pair.Key.Item2, out var b))
                {
                    continue;
                }
                // Points of one loop must be further apart along it than 3 spacings and than the circles' radius: this
                // leaves out the branches to corners flatter than about 127 degrees (such as those of arcs made polygons).
                var c0 = centres[pair.Value[0]];
                var c1 = centres[pair.Value[1]];
                var radius = Math.Min(Math.Sqrt(Square(c0.X - pair.Key.Item1.X) + Square(c0.Y - pair.Key.Item1.Y)), Math.Sqrt(Square(c1.X - pair.Key.Item1.X) + Square(c1.Y - pair.Key.Item1.Y)));
                var along = Math.Abs(a.At - b.At);
                along = Math.Min(along, a.Length - along);
                if (a.Loop == b.Loop && (along <= 3 * spacing || along <= radius))
                {
                    continue;
                }
                if (!InRegion(c0) || !InRegion(c1))
                {
                    continue;
                }
                int n0 = Node(c0), n1 = Node(c1);
                if (n0 != n1)
                {
                    links[n0].Add(n1);
                    links[n1].Add(n0);
                }
            }
            var result = new List<PolyCurve>();
            var used = new HashSet<(int, int)>();
            void Chain(int start, int next)
            {
                var chain = new List<int> { start };
                var previous = start;
                while (used.Add((Math.Min(previous, next), Math.Max(previous, next))))
                {
                    chain.Add(next);
                    if (links[next].Count != 2) break;
                    var following = links[next].First(n => n != previous);
                    previous = next;
                    next = following;
                }
                if (chain.Count < 2) return;
                // Points within a quarter of the spacing of the line between their neighbours are left out.
                var polyline = new Polyline { region.World(points[chain[0]].X, points[chain[0]].Y, 0) };
                for (var i = 1; i < chain.Count; i++)
                {
                    var p = region.World(points[chain[i]].X, points[chain[i]].Y, 0);
                    var last = i == chain.Count - 1 || polyline.Count == 0;
                    var after = last ? p : region.World(points[chain[i + 1]].X, points[chain[i + 1]].Y, 0);
                    if (last || new Line(polyline[polyline.Count - 1], after).DistanceTo(p, true) > spacing / region.Scale / 4) polyline.Add(p);
                }
                var curve = new PolyCurve();
                for (var i = 1; i < polyline.Count; i++) curve.Append(new Line(polyline[i - 1], polyline[i]));
                if (curve.SegmentCount > 0 && curve.GetLength() * region.Scale > spacing) result.Add(curve);
            }
            for (var i = 0; i < points.Count; i++)
            {
                if (links[i].Count == 2) continue;
                foreach (var n in links[i].ToList()) Chain(i, n);
            }
            for (var i = 0; i < points.Count; i++)
            {
                foreach (var n in links[i].ToList()) Chain(i, n);
            }
            return result;
        }

        private static double Square(double x) => x * x;

        private static (double X, double Y) Circumcentre(Point64 a, Point64 b, Point64 c)
        {
            double bx = b.X - a.X, by = b.Y - a.Y, cx = c.X - a.X, cy = c.Y - a.Y;
            var d = 2 * (bx * cy - by * cx);
            if (d == 0)
            {
                return ((a.X + b.X + c.X) / 3.0, (a.Y + b.Y + c.Y) / 3.0);
            }
            var b2 = bx * bx + by * by;
            var c2 = cx * cx + cy * cy;
            return (a.X + (cy * b2 - by * c2) / d, a.Y + (bx * c2 - cx * b2) / d);
        }

        // From points of each curve `spacing` apart along it, square to it into the region, up to where the roof stops
        // rising (the ridge): one list per curve.
        private static List<List<Line>> RidgeLines(Region region, double spacing)
        {
            var result = new List<List<Line>>();
            if (!(spacing > 0))
            {
                return result;
            }
            var step = region.Step / 2;
            foreach (var curve in region.Curves)
            {
                var lines = new List<Line>();
                var count = (int)Math.Min(10000, Math.Floor(curve.GetLength() / spacing));
                for (var k = 0; k < count; k++)
                {
                    curve.LengthParameter(k * spacing, out var t0);
                    var b = region.Local(curve.PointAt(t0));
                    var n = Vector3d.CrossProduct(region.Plane.ZAxis, curve.TangentAt(t0));
                    double nx = n * region.Plane.XAxis, ny = n * region.Plane.YAxis;
                    Point64 At(double t) => new Point64(b.X + t * nx * region.Scale, b.Y + t * ny * region.Scale);
                    if (OffsetDistance(region, At(step / 4)) < 0)
                    {
                        nx = -nx;
                        ny = -ny;
                    }
                    bool Rising(double t) => OffsetDistance(region, At(t)) >= t - region.Step / 8;
                    double good = 0, bad = step;
                    while (Rising(bad) && bad < region.Step * 400)
                    {
                        good = bad;
                        bad += step;
                    }
                    for (var i = 0; i < 20; i++)
                    {
                        var mid = (good + bad) / 2;
                        if (Rising(mid)) good = mid;
                        else bad = mid;
                    }
                    var end = At(good);
                    lines.Add(new Line(region.World(b.X, b.Y, 0), region.World(end.X, end.Y, 0)));
                }
                result.Add(lines);
            }
            return result;
        }

        private static double Slope(double angle) => Math.Tan(Math.Max(-85, Math.Min(85, angle * 180 / Math.PI)) * Math.PI / 180);

        private static JoinType Join(int roofType) => roofType <= 0 ? JoinType.Round : roofType == 1 ? JoinType.Miter : JoinType.Square;

        // The roof (one Brep), the medial axis and the ridge lines of the region that the closed curves in the plane make.
        // The tolerance merges medial axis nodes; lineDistance spaces the ridge lines. offsetDefect, cornerCollide,
        // curvePassThrough and multiRun steer the wavefront of an offset-by-offset roof; the offsets here are each
        // taken from the outline, so they have nothing to change.
        public static Tuple<List<Brep>, List<PolyCurve>, List<List<Line>>> SandDuneCurves(List<Curve> curves, Plane plane, int roofType, double tolerance, double angle,
            bool offsetDefect, bool cornerCollide, double lineDistance, bool curvePassThrough, bool multiRun)
        {
            var roofs = new List<Brep>();
            var region = curves == null ? null : MakeRegion(curves, plane, tolerance);
            if (region == null)
            {
                return Tuple.Create(roofs, new List<PolyCurve>(), new List<List<Line>>());
            }
            var brep = Brep.CreateFromMesh(RoofMesh(region, Join(roofType), Slope(angle)), false);
            if (brep != null) roofs.Add(brep);
            return Tuple.Create(roofs, MedialAxis(region, tolerance), RidgeLines(region, lineDistance));
        }

        // The roof over the region of the closed polylines, in the plane of the first one that is planar.
        public static List<Brep> SandDunePolylines(List<Polyline> polylines, int roofType, double tolerance, double angle, bool mergeCoplanarFaces, bool parallel)
        {
            return SandDunePolylines(polylines?.Where(p => p != null).Select(p => (Curve)new PolylineCurve(p)).ToList(), roofType, tolerance, angle, mergeCoplanarFaces, parallel);
        }

        public static List<Brep> SandDunePolylines(List<Curve> curves, int roofType, double tolerance, double angle, bool mergeCoplanarFaces, bool parallel)
        {
            var roofs = new List<Brep>();
            var first = curves?.FirstOrDefault(c => c != null && c.IsClosed && c.IsPlanar(Math.Max(tolerance, RhinoMath.ZeroTolerance)));
            if (first == null || !first.TryGetPlane(out var plane, Math.Max(tolerance, RhinoMath.ZeroTolerance)))
            {
                return roofs;
            }
            var region = MakeRegion(curves, plane, tolerance);
            var brep = region == null ? null : Brep.CreateFromMesh(RoofMesh(region, Join(roofType), Slope(angle)), false);
            if (brep != null) roofs.Add(brep);
            return roofs;
        }
    }
}
