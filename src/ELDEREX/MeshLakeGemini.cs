using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Lakes of a mesh: the depressions that water fills before spilling over their rim (priority flood).</summary>
    public static class MeshLakeGemini
    {
        // Heights are the vertices' Z. Bottom: the parts of the faces under each lake's level; top: the same outline at
        // the level (texture coordinates: depth over the largest depth, depth over the lake's largest depth); lateral:
        // walls from the bottom up to the level along the mesh's naked edges, where a lake reaches the border.
        public static (List<Mesh> lakesBottom, List<Mesh> lakesTop, List<Mesh> lateralLakes, double depthMax) ExtractHydrologicalLakes(Mesh mesh, double borderHeight, double epsilon)
        {
            var heights = mesh.Vertices.Select(v => (double)v.Z).ToList();
            var lakes = Lakes(mesh, heights, borderHeight, epsilon, out var depthMax);
            var bottoms = new List<Mesh>();
            var tops = new List<Mesh>();
            var laterals = new List<Mesh>();
            foreach (var (faces, l) in lakes)
            {
                var bottom = Clip(mesh, faces, heights, l, depthMax, p => p);
                bottoms.Add(bottom);
                tops.Add(Clip(mesh, faces, heights, l, depthMax, p => new Point3d(p.X, p.Y, l)));
                var lateral = new Mesh();
                foreach (var (a, b) in NakedEdges(mesh, faces))
                {
                    var ends = ClipSegment(mesh, heights, a, b, l);
                    if (ends == null) continue;
                    var (p, q) = ends.Value;
                    var k = lateral.Vertices.Count;
                    lateral.Vertices.AddVertices(new[] { p, q, new Point3d(q.X, q.Y, l), new Point3d(p.X, p.Y, l) });
                    lateral.Faces.AddFace(k, k + 1, k + 2, k + 3);
                }
                lateral = MeshTools.WeldVerticesWithTolerance_Optimized(lateral, epsilon);
                if (lateral.Faces.Count > 0)
                {
                    lateral.Normals.ComputeNormals();
                    laterals.Add(lateral);
                }
            }
            return (bottoms, tops, laterals, depthMax);
        }

        // Heights are the weights: the lakes are the parts of the faces whose weight is under the lake's level, in place
        // (texture coordinates as for the top), with each lake's largest depth.
        public static (List<Mesh> lakes, List<double> depths, double depthMax) ExtractHydrologicalLakes(Mesh mesh, List<double> weights, double borderHeight, double epsilon)
        {
            var lakes = Lakes(mesh, weights, borderHeight, epsilon, out var depthMax);
            var meshes = new List<Mesh>();
            var depths = new List<double>();
            foreach (var (faces, l) in lakes)
            {
                meshes.Add(Clip(mesh, faces, weights, l, depthMax, p => p));
                depths.Add(faces.SelectMany(f => Corners(mesh.Faces[f])).Max(i => l - weights[i]));
            }
            return (meshes, depths, depthMax);
        }

        private static int[] Corners(MeshFace f) => f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C };

        // Priority flood: from the border (at least at the border height; the lowest vertex for a closed mesh), each
        // vertex's water level is the lowest pass over which water can leave it. Vertices deeper than epsilon are under
        // water; a lake is the faces that touch one connected group of them (all at one level).
        private static List<(List<int> faces, double level)> Lakes(Mesh mesh, List<double> h, double borderHeight, double epsilon, out double depthMax)
        {
            var n = mesh.Vertices.Count;
            var neighbours = Enumerable.Range(0, n).Select(_ => new HashSet<int>()).ToArray();
            var edgeUse = new Dictionary<(int, int), int>();
            foreach (var f in mesh.Faces)
            {
                var c = Corners(f);
                for (var k = 0; k < c.Length; k++)
                {
                    int a = c[k], b = c[(k + 1) % c.Length];
                    neighbours[a].Add(b);
                    neighbours[b].Add(a);
                    var key = (Math.Min(a, b), Math.Max(a, b));
                    edgeUse[key] = edgeUse.TryGetValue(key, out var u) ? u + 1 : 1;
                }
            }
            var level = Enumerable.Repeat(double.NaN, n).ToArray();
            var queue = new SortedSet<(double, int)>();
            foreach (var e in edgeUse.Where(e => e.Value == 1))
            {
                foreach (var v in new[] { e.Key.Item1, e.Key.Item2 })
                {
                    if (!double.IsNaN(level[v])) continue;
                    level[v] = Math.Max(h[v], borderHeight);
                    queue.Add((level[v], v));
                }
            }
            if (queue.Count == 0 && n > 0)
            {
                var lowest = Enumerable.Range(0, n).OrderBy(i => h[i]).First();
                level[lowest] = h[lowest];
                queue.Add((h[lowest], lowest));
            }
            while (queue.Count > 0)
            {
                var (l, v) = queue.Min;
                queue.Remove(queue.Min);
                foreach (var w in neighbours[v])
                {
                    if (!double.IsNaN(level[w])) continue;
                    level[w] = Math.Max(h[w], l);
                    queue.Add((level[w], w));
                }
            }
            var lv = level;
            depthMax = Enumerable.Range(0, n).Select(i => double.IsNaN(lv[i]) ? 0 : lv[i] - h[i]).DefaultIfEmpty(0).Max();

            // Groups of connected vertices under water, then the faces touching each group.
            var group = Enumerable.Repeat(-1, n).ToArray();
            var groups = 0;
            for (var s = 0; s < n; s++)
            {
                if (group[s] >= 0 || !(lv[s] - h[s] > epsilon)) continue;
                var stack = new Stack<int>(new[] { s });
                group[s] = groups;
                while (stack.Count > 0)
                {
                    foreach (var w in neighbours[stack.Pop()])
                    {
                        if (group[w] >= 0 || !(lv[w] - h[w] > epsilon)) continue;
                        group[w] = groups;
                        stack.Push(w);
                    }
                }
                groups++;
            }
            var lakes = Enumerable.Range(0, groups).Select(g => (faces: new List<int>(), level: lv[Array.IndexOf(group, g)])).ToList();
            for (var f = 0; f < mesh.Faces.Count; f++)
            {
                var g = Corners(mesh.Faces[f]).Select(i => group[i]).FirstOrDefault(x => x >= 0);
                if (Corners(mesh.Faces[f]).Any(i => group[i] >= 0)) lakes[g].faces.Add(f);
            }
            return lakes;
        }

        // The parts of the faces where the height is under the level, cut where the height crosses it, with the points
        // placed by the function; texture coordinates: depth / depthMax and depth / the lake's largest depth.
        private static Mesh Clip(Mesh mesh, List<int> faces, List<double> h, double level, double depthMax, Func<Point3d, Point3d> place)
        {
            var result = new Mesh();
            var index = new Dictionary<(int, int), int>();
            var depth = new List<double>();
            int Point(int a, int b)
            {
                var key = (Math.Min(a, b), Math.Max(a, b));
                if (index.TryGetValue(key, out var i)) return i;
                var t = a == b ? 0 : (level - h[a]) / (h[b] - h[a]);
                Point3d pa = mesh.Vertices[a], pb = mesh.Vertices[b];
                index[key] = result.Vertices.Add(place(pa + (pb - pa) * t));
                depth.Add(a == b ? level - h[a] : 0);
                return index[key];
            }
            foreach (var f in faces)
            {
                var c = Corners(mesh.Faces[f]);
                var polygon = new List<int>();
                for (var k = 0; k < c.Length; k++)
                {
                    int a = c[k], b = c[(k + 1) % c.Length];
                    if (h[a] <= level) polygon.Add(Point(a, a));
                    if ((h[a] - level) * (h[b] - level) < 0) polygon.Add(Point(a, b));
                }
                polygon = polygon.Where((p, i) => i == 0 || p != polygon[i - 1]).ToList();
                if (polygon.Count > 1 && polygon[0] == polygon[polygon.Count - 1]) polygon.RemoveAt(polygon.Count - 1);
                for (var k = 1; k + 1 < polygon.Count; k++)
                {
                    result.Faces.AddFace(polygon[0], polygon[k], polygon[k + 1]);
                }
            }
            var deepest = depth.DefaultIfEmpty(0).Max();
            foreach (var d in depth)
            {
                result.TextureCoordinates.Add(depthMax > 0 ? d / depthMax : 0, deepest > 0 ? d / deepest : 0);
            }
            result.Normals.ComputeNormals();
            return result;
        }

        // The naked edges of the mesh (used by one face) among the given faces, in their face's direction.
        private static IEnumerable<(int, int)> NakedEdges(Mesh mesh, List<int> faces)
        {
            var edgeUse = new Dictionary<(int, int), int>();
            foreach (var f in mesh.Faces)
            {
                var c = Corners(f);
                for (var k = 0; k < c.Length; k++)
                {
                    var key = (Math.Min(c[k], c[(k + 1) % c.Length]), Math.Max(c[k], c[(k + 1) % c.Length]));
                    edgeUse[key] = edgeUse.TryGetValue(key, out var u) ? u + 1 : 1;
                }
            }
            foreach (var f in faces)
            {
                var c = Corners(mesh.Faces[f]);
                for (var k = 0; k < c.Length; k++)
                {
                    int a = c[k], b = c[(k + 1) % c.Length];
                    if (edgeUse[(Math.Min(a, b), Math.Max(a, b))] == 1) yield return (a, b);
                }
            }
        }

        // The part of the edge under the level, or null.
        private static (Point3d, Point3d)? ClipSegment(Mesh mesh, List<double> h, int a, int b, double level)
        {
            if (h[a] > level && h[b] > level) return null;
            Point3d pa = mesh.Vertices[a], pb = mesh.Vertices[b];
            Point3d At(double t) => pa + (pb - pa) * t;
            var cross = h[a] == h[b] ? 0 : (level - h[a]) / (h[b] - h[a]);
            return (h[a] <= level ? pa : At(cross), h[b] <= level ? pb : At(cross));
        }
    }
}
