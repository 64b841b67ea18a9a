using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Rhino.Geometry;

namespace ELDEREX
{
    // The split of the mesh by closed cutter meshes: each triangle of the mesh is cut along the section of each cutter
    // by the triangle's plane (closed loops, inside by even-odd), the parts are triangulated again, and the parts lying
    // inside the same cutters and sharing edges make one piece.
    public partial class MeshCutter
    {
        private readonly List<(Point3d[] Points, int[][] Triangles)> cutters = new List<(Point3d[], int[][])>();

        // A closed mesh cutting the mesh; its vertices are welded so that its sections close.
        public void AddCutter(Mesh cutter)
        {
            if (cutter == null) return;
            var m = cutter.DuplicateMesh();
            m.Faces.ConvertQuadsToTriangles();
            var points = new List<Point3d>();
            var weld = new Welder(points, 1e-9 * Math.Max(1, m.GetBoundingBox(true).Diagonal.Length));
            var map = m.Vertices.Select(v => weld.Index(v)).ToArray();
            var faces = m.Faces.Select(f => new[] { map[f.A], map[f.B], map[f.C] }).Where(t => t[0] != t[1] && t[1] != t[2] && t[2] != t[0]).ToArray();
            cutters.Add((points.ToArray(), faces));
        }

        // The pieces of the mesh: faces wholly inside or outside a cutter go to their side, faces crossing a cutter are cut
        // along the crossing. Points closer than tolerance are one; pieces smaller than relativeArea times the mesh's area
        // are dropped.
        public List<Mesh> GetSplittedMeshes(double relativeArea, double tolerance)
        {
            tolerance = Math.Max(tolerance, 1e-9);
            var decimals = Math.Max(2, Math.Min(8, (int)Math.Ceiling(-Math.Log10(tolerance)) + 2));
            var parts = new List<(Point3d A, Point3d B, Point3d C, int Mask)>();
            foreach (var t in triangles.Triangles)
            {
                Point3d a = triangles.Points[t[0]], b = triangles.Points[t[1]], c = triangles.Points[t[2]];
                var x = b - a;
                var normal = Vector3d.CrossProduct(b - a, c - a);
                if (!x.Unitize() || !normal.Unitize()) continue;
                var y = Vector3d.CrossProduct(normal, x);
                PointD To2D(Point3d p) => new PointD((p - a) * x, (p - a) * y);
                var regions = new List<(PathsD Paths, int Mask)> { (new PathsD { new PathD { To2D(a), To2D(b), To2D(c) } }, 0) };
                for (var k = 0; k < cutters.Count && k < 31; k++)
                {
                    var loops = Section(cutters[k], a, normal).Select(loop => new PathD(loop.Select(To2D))).ToList();
                    if (loops.Count == 0) continue;
                    var clip = new PathsD(loops);
                    var next = new List<(PathsD, int)>();
                    foreach (var (paths, mask) in regions)
                    {
                        var inside = Clipper.Intersect(paths, clip, FillRule.EvenOdd, decimals);
                        var outside = Clipper.Difference(paths, clip, FillRule.EvenOdd, decimals);
                        if (inside.Count > 0) next.Add((inside, mask | (1 << k)));
                        if (outside.Count > 0) next.Add((outside, mask));
                    }
                    regions = next;
                }
                foreach (var (paths, mask) in regions)
                {
                    if (regions.Count == 1 && paths.Count == 1 && paths[0].Count == 3)
                    {
                        parts.Add((a, b, c, mask));
                        continue;
                    }
                    if (Clipper.Triangulate(paths, decimals, out var solution) != TriangulateResult.success) continue;
                    foreach (var tri in solution.Where(p => p.Count == 3))
                    {
                        var p = tri.Select(q => a + q.x * x + q.y * y).ToArray();
                        var area2 = (tri[1].x - tri[0].x) * (tri[2].y - tri[0].y) - (tri[1].y - tri[0].y) * (tri[2].x - tri[0].x);
                        if (Math.Abs(area2) < 1e-12) continue;
                        parts.Add(area2 > 0 ? (p[0], p[1], p[2], mask) : (p[0], p[2], p[1], mask));
                    }
                }
            }

            // Welded vertices, then pieces: parts of the same side sharing an edge.
            var vertices = new List<Point3d>();
            var welder = new Welder(vertices, tolerance / 10);
            var faces = parts.Select(p => new[] { welder.Index(p.A), welder.Index(p.B), welder.Index(p.C) }).ToList();
            var parent = Enumerable.Range(0, faces.Count).ToArray();
            int Find(int i) => parent[i] == i ? i : parent[i] = Find(parent[i]);
            var edges = new Dictionary<(int, int, int), int>();
            for (var f = 0; f < faces.Count; f++)
            {
                for (var k = 0; k < 3; k++)
                {
                    int u = faces[f][k], v = faces[f][(k + 1) % 3];
                    var key = (Math.Min(u, v), Math.Max(u, v), parts[f].Mask);
                    if (edges.TryGetValue(key, out var g))
                        parent[Find(f)] = Find(g);
                    else
                        edges.Add(key, f);
                }
            }
            var pieces = new List<Mesh>();
            var total = 0.0;
            var areas = new List<double>();
            foreach (var group in Enumerable.Range(0, faces.Count).Where(f => faces[f].Distinct().Count() == 3).GroupBy(Find))
            {
                var mesh = new Mesh();
                var local = new Dictionary<int, int>();
                var area = 0.0;
                foreach (var f in group)
                {
                    var ids = faces[f].Select(v =>
                    {
                        if (!local.TryGetValue(v, out var i)) local.Add(v, i = mesh.Vertices.Add(vertices[v]));
                        return i;
                    }).ToArray();
                    mesh.Faces.AddFace(ids[0], ids[1], ids[2]);
                    area += Vector3d.CrossProduct(vertices[faces[f][1]] - vertices[faces[f][0]], vertices[faces[f][2]] - vertices[faces[f][0]]).Length / 2;
                }
                mesh.Normals.ComputeNormals();
                pieces.Add(mesh);
                areas.Add(area);
                total += area;
            }
            return pieces.Where((m, i) => areas[i] >= relativeArea * total).ToList();
        }

        // The section of a closed cutter by the plane through origin with that normal: closed loops of points, one on
        // each edge of the cutter that crosses the plane. A vertex on the plane counts as below it: the plane is moved a
        // hair along the normal (out of the mesh when its normals point out: a face lying on a cutter's face stays out).
        private static List<List<Point3d>> Section((Point3d[] Points, int[][] Triangles) cutter, Point3d origin, Vector3d normal)
        {
            var side = cutter.Points.Select(p => (p - origin) * normal).ToArray();
            var links = new Dictionary<(int, int), List<(int, int)>>();
            var at = new Dictionary<(int, int), Point3d>();
            foreach (var t in cutter.Triangles)
            {
                var crossed = new List<(int, int)>();
                for (var k = 0; k < 3; k++)
                {
                    int u = t[k], v = t[(k + 1) % 3];
                    if (side[u] > 0 == side[v] > 0) continue;
                    var key = (Math.Min(u, v), Math.Max(u, v));
                    if (!at.ContainsKey(key))
                    {
                        var s = side[key.Item1] / (side[key.Item1] - side[key.Item2]);
                        at.Add(key, cutter.Points[key.Item1] + s * (cutter.Points[key.Item2] - cutter.Points[key.Item1]));
                    }
                    crossed.Add(key);
                }
                if (crossed.Count != 2) continue;
                foreach (var (e, other) in new[] { (crossed[0], crossed[1]), (crossed[1], crossed[0]) })
                {
                    if (!links.TryGetValue(e, out var list)) links.Add(e, list = new List<(int, int)>());
                    list.Add(other);
                }
            }
            var loops = new List<List<Point3d>>();
            var used = new HashSet<(int, int)>();
            foreach (var start in links.Keys)
            {
                if (used.Contains(start)) continue;
                var loop = new List<Point3d>();
                var current = start;
                var closed = false;
                while (true)
                {
                    used.Add(current);
                    loop.Add(at[current]);
                    var next = links[current].Where(e => !used.Contains(e)).ToList();
                    if (next.Count == 0)
                    {
                        closed = links[current].Contains(start);
                        break;
                    }
                    current = next[0];
                }
                if (closed && loop.Count > 2) loops.Add(loop);
            }
            return loops;
        }

        // Points merged within a distance, found through a grid of cells of that size.
        private sealed class Welder
        {
            private readonly List<Point3d> points;
            private readonly double distance;
            private readonly Dictionary<(long, long, long), List<int>> cells = new Dictionary<(long, long, long), List<int>>();

            public Welder(List<Point3d> points, double distance)
            {
                this.points = points;
                this.distance = Math.Max(distance, 1e-12);
            }

            public int Index(Point3d p)
            {
                long cx = (long)Math.Floor(p.X / distance), cy = (long)Math.Floor(p.Y / distance), cz = (long)Math.Floor(p.Z / distance);
                for (var i = cx - 1; i <= cx + 1; i++)
                    for (var j = cy - 1; j <= cy + 1; j++)
                        for (var k = cz - 1; k <= cz + 1; k++)
                            if (cells.TryGetValue((i, j, k), out var list))
                                foreach (var n in list)
                                    if (points[n].DistanceTo(p) <= distance)
                                        return n;
                if (!cells.TryGetValue((cx, cy, cz), out var cell)) cells.Add((cx, cy, cz), cell = new List<int>());
                cell.Add(points.Count);
                points.Add(p);
                return points.Count - 1;
            }
        }
    }
}
