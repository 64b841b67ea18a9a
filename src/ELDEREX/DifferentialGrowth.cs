using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Differential growth of a mesh: vertices pulled by their neighbours, pushed apart, moved by a field, long edges split.</summary>
    public static class DifferentialGrowth
    {
        // Runs the steps (up to the time limit, in seconds) and keeps the mesh of each one, triangulated, with the
        // vertices' growth weights as texture coordinates. The weights come from the mesh's texture coordinates (u),
        // or are 1. Method 1 moves every vertex by forces computed on the previous positions; method 2 moves each
        // vertex in turn, the next ones seeing it already moved.
        public static void DiffGrowthList(Mesh mesh, DifferentialGrowthSettings settings, int steps, bool method1, double timeLimit, GH_Field field, ref List<Mesh> meshes)
        {
            meshes = new List<Mesh>();
            var points = mesh.Vertices.Select(v => (Point3d)v).ToList();
            var weights = mesh.TextureCoordinates.Count == mesh.Vertices.Count ? mesh.TextureCoordinates.Select(t => (double)t.X).ToList() : Enumerable.Repeat(1.0, points.Count).ToList();
            var faces = new List<int[]>();
            foreach (var f in mesh.Faces)
            {
                faces.Add(new[] { f.A, f.B, f.C });
                if (f.IsQuad) faces.Add(new[] { f.A, f.C, f.D });
            }
            var clock = Stopwatch.StartNew();
            for (var step = 0; step < steps && clock.Elapsed.TotalSeconds <= timeLimit; step++)
            {
                Grow(points, weights, faces, settings, method1, field);
                Split(points, weights, faces, settings.split_radius);
                meshes.Add(ToMesh(points, weights, faces));
            }
        }

        // One growth step. A vertex's weight is divided by 1 + inhibit_base inside the mesh (not on its border) and by
        // 1 + inhibit_shell (shell factor - 1), the shell factor being how sharp the vertex is (1 when flat). Force:
        // attraction to the mean of the neighbours, repulsion from the points nearer than the radius (stronger when
        // nearer), the field's vector, the direction to the growth point; scaled per axis, times dt and the weight.
        private static void Grow(List<Point3d> points, List<double> weights, List<int[]> faces, DifferentialGrowthSettings s, bool method1, GH_Field field)
        {
            var n = points.Count;
            var neighbours = Enumerable.Range(0, n).Select(_ => new HashSet<int>()).ToArray();
            var edgeUse = new Dictionary<(int, int), int>();
            var normals = new Vector3d[n];
            var faceNormals = new List<(int, Vector3d)>();
            foreach (var f in faces)
            {
                var normal = Vector3d.CrossProduct(points[f[1]] - points[f[0]], points[f[2]] - points[f[0]]);
                normal.Unitize();
                for (var k = 0; k < 3; k++)
                {
                    int a = f[k], b = f[(k + 1) % 3];
                    neighbours[a].Add(b);
                    neighbours[b].Add(a);
                    var key = (Math.Min(a, b), Math.Max(a, b));
                    edgeUse[key] = edgeUse.TryGetValue(key, out var u) ? u + 1 : 1;
                    normals[a] += normal;
                    faceNormals.Add((a, normal));
                }
            }
            var border = new bool[n];
            foreach (var e in edgeUse.Where(e => e.Value == 1)) border[e.Key.Item1] = border[e.Key.Item2] = true;
            for (var i = 0; i < n; i++) normals[i].Unitize();
            var shell = Enumerable.Repeat(0.0, n).ToArray();
            var shellCount = new int[n];
            foreach (var (v, normal) in faceNormals)
            {
                shell[v] += 1 / Math.Max(1e-3, Math.Abs(normal * normals[v]));
                shellCount[v]++;
            }
            var growth = Enumerable.Range(0, n).Select(i =>
            {
                var w = weights[i];
                if (!border[i]) w /= 1 + s.inhibit_base;
                if (shellCount[i] > 0) w /= 1 + s.inhibit_shell * (shell[i] / shellCount[i] - 1);
                return w;
            }).ToArray();

            var radius = s.repulsion_radius;
            var grid = new Dictionary<(long, long, long), List<int>>();
            (long, long, long) Cell(Point3d p) => ((long)Math.Floor(p.X / radius), (long)Math.Floor(p.Y / radius), (long)Math.Floor(p.Z / radius));
            if (radius > 0)
            {
                for (var i = 0; i < n; i++)
                {
                    var c = Cell(points[i]);
                    if (!grid.TryGetValue(c, out var list)) grid[c] = list = new List<int>();
                    list.Add(i);
                }
            }
            Vector3d Force(int i)
            {
                var p = points[i];
                var attraction = Vector3d.Zero;
                foreach (var j in neighbours[i]) attraction += points[j] - p;
                if (neighbours[i].Count > 0) attraction /= neighbours[i].Count;
                var repulsion = Vector3d.Zero;
                if (radius > 0)
                {
                    var (cx, cy, cz) = Cell(p);
                    for (var dx = -1; dx <= 1; dx++)
                        for (var dy = -1; dy <= 1; dy++)
                            for (var dz = -1; dz <= 1; dz++)
                            {
                                if (!grid.TryGetValue((cx + dx, cy + dy, cz + dz), out var list)) continue;
                                foreach (var j in list)
                                {
                                    var away = p - points[j];
                                    var d = away.Length;
                                    if (j == i || d >= radius || d <= 0) continue;
                                    repulsion += away / d * (1 - d / radius);
                                }
                            }
                }
                var noise = field == null ? Vector3d.Zero : field.TensorAt(p);
                var toward = s.growth_dir_obj - p;
                toward.Unitize();
                var force = attraction * s.fac_attr + repulsion * s.fac_rep + noise * s.fac_noise + toward * s.fac_growth_dir;
                return new Vector3d(force.X * s.scale.X, force.Y * s.scale.Y, force.Z * s.scale.Z) * (s.dt * growth[i]);
            }
            if (method1)
            {
                var moves = Enumerable.Range(0, n).Select(Force).ToArray();
                for (var i = 0; i < n; i++) points[i] += moves[i];
            }
            else
            {
                // The grid keeps the cells of the start of the step; the distances use the moved points.
                for (var i = 0; i < n; i++) points[i] += Force(i);
            }
        }

        // Each edge longer than the length, from the longest, is cut in its middle (weight: the mean of its ends) and its
        // triangles in two, as long as they have not been cut in this step already.
        private static void Split(List<Point3d> points, List<double> weights, List<int[]> faces, double length)
        {
            if (length <= 0) return;
            var edgeFaces = new Dictionary<(int, int), List<int>>();
            for (var f = 0; f < faces.Count; f++)
            {
                for (var k = 0; k < 3; k++)
                {
                    var key = (Math.Min(faces[f][k], faces[f][(k + 1) % 3]), Math.Max(faces[f][k], faces[f][(k + 1) % 3]));
                    if (!edgeFaces.TryGetValue(key, out var list)) edgeFaces[key] = list = new List<int>();
                    list.Add(f);
                }
            }
            var cut = new HashSet<int>();
            foreach (var edge in edgeFaces.Where(e => points[e.Key.Item1].DistanceTo(points[e.Key.Item2]) > length).OrderByDescending(e => points[e.Key.Item1].DistanceTo(points[e.Key.Item2])).ToList())
            {
                if (edge.Value.Any(cut.Contains)) continue;
                var (a, b) = edge.Key;
                var m = points.Count;
                points.Add(points[a] + (points[b] - points[a]) * 0.5);
                weights.Add((weights[a] + weights[b]) / 2);
                foreach (var f in edge.Value)
                {
                    var t = faces[f];
                    var k = Enumerable.Range(0, 3).First(i => (t[i] == a && t[(i + 1) % 3] == b) || (t[i] == b && t[(i + 1) % 3] == a));
                    int p = t[k], q = t[(k + 1) % 3], r = t[(k + 2) % 3];
                    faces[f] = new[] { p, m, r };
                    faces.Add(new[] { m, q, r });
                    cut.Add(f);
                    cut.Add(faces.Count - 1);
                }
            }
        }

        private static Mesh ToMesh(List<Point3d> points, List<double> weights, List<int[]> faces)
        {
            var mesh = new Mesh();
            mesh.Vertices.AddVertices(points);
            foreach (var f in faces) mesh.Faces.AddFace(f[0], f[1], f[2]);
            foreach (var w in weights) mesh.TextureCoordinates.Add(w, w);
            mesh.Normals.ComputeNormals();
            return mesh;
        }
    }
}
