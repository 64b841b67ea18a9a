using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Wave-like grooves on a quad mesh: each quad is subdivided and its points pushed along the normal by a groove profile.</summary>
    public static class MeshGroove
    {
        // Each quad becomes an n x n grid of quads; a groove runs across it from one side to the opposite one (from the
        // edge DA to the edge BC). A point at the parameter t across the groove moves along the (interpolated) vertex
        // normal by the (interpolated) vertex displacement times sin(pi t)^factor when the groove is on the strip
        // (deepest in the middle of the strip of quads, zero on its sides), or times 1 - sin(pi t)^factor when it is
        // not (the groove lies on the edges between strips). Triangles keep their corners, moved as a side is.
        // Fast: every face is a mesh piece of its own (vertices not shared), following the face's own A-B direction.
        public static Mesh SimpleGroovesOnQuadMesh(Mesh mesh, bool isOnStrip, int subdivision, double factor, double displacement)
        {
            return SimpleGroovesOnQuadMesh(mesh, isOnStrip, subdivision, factor, Enumerable.Repeat(displacement, mesh.Vertices.Count).ToList());
        }

        public static Mesh SimpleGroovesOnQuadMesh(Mesh mesh, bool isOnStrip, int subdivision, double factor, List<double> displacement)
        {
            return Grooves(mesh, new bool[mesh.Faces.Count], isOnStrip, subdivision, factor, displacement);
        }

        // The groove directions follow the strips of quads (a quad passes its direction to the quads across its edges,
        // breadth first), so that the grooves go on from quad to quad whatever corner each face starts from; the pieces
        // are then welded with the tolerance into one closed mesh.
        public static Mesh GroovesOnQuadMesh(Mesh mesh, bool isOnStrip, int subdivision, double factor, double displacement, double tolerance)
        {
            var edges = mesh.TopologyEdges;
            var swapped = new bool?[mesh.Faces.Count];
            for (var seed = 0; seed < swapped.Length; seed++)
            {
                if (swapped[seed] != null || !mesh.Faces[seed].IsQuad) continue;
                swapped[seed] = false;
                var queue = new Queue<int>(new[] { seed });
                while (queue.Count > 0)
                {
                    var f = queue.Dequeue();
                    var faceEdges = edges.GetEdgesForFace(f);
                    for (var k = 0; k < faceEdges.Length; k++)
                    {
                        // Crossed edges: 1 and 3 (BC, DA), or 0 and 2 when swapped.
                        var crossed = (k % 2 == 1) != swapped[f].Value;
                        foreach (var g in edges.GetConnectedFaces(faceEdges[k]))
                        {
                            if (swapped[g] != null || !mesh.Faces[g].IsQuad) continue;
                            var kg = Array.IndexOf(edges.GetEdgesForFace(g), faceEdges[k]);
                            swapped[g] = (kg % 2 == 1) != crossed;
                            queue.Enqueue(g);
                        }
                    }
                }
            }
            var grooved = Grooves(mesh, swapped.Select(s => s ?? false).ToArray(), isOnStrip, subdivision, factor, Enumerable.Repeat(displacement, mesh.Vertices.Count).ToList());
            return MeshTools.WeldVerticesWithTolerance_Optimized(grooved, tolerance);
        }

        private static Mesh Grooves(Mesh mesh, bool[] swapped, bool isOnStrip, int subdivision, double factor, List<double> displacement)
        {
            var n = Math.Max(1, subdivision);
            var source = mesh.DuplicateMesh();
            source.Normals.ComputeNormals();
            double Profile(double t)
            {
                var s = Math.Pow(Math.Abs(Math.Sin(Math.PI * t)), factor);
                return isOnStrip ? s : 1 - s;
            }
            Point3d Moved(int vertex, double t) => (Point3d)source.Vertices[vertex] + (Vector3d)source.Normals[vertex] * (displacement[vertex] * Profile(t));

            var result = new Mesh();
            for (var fi = 0; fi < source.Faces.Count; fi++)
            {
                var f = source.Faces[fi];
                if (f.IsTriangle)
                {
                    var a = result.Vertices.Add(Moved(f.A, 0));
                    result.Vertices.Add(Moved(f.B, 0));
                    result.Vertices.Add(Moved(f.C, 0));
                    result.Faces.AddFace(a, a + 1, a + 2);
                    continue;
                }
                var c = new[] { f.A, f.B, f.C, f.D };
                Point3d[] p = c.Select(i => (Point3d)source.Vertices[i]).ToArray();
                Vector3d[] nv = c.Select(i => (Vector3d)source.Normals[i]).ToArray();
                double[] d = c.Select(i => displacement[i]).ToArray();
                var start = result.Vertices.Count;
                for (var j = 0; j <= n; j++)
                {
                    for (var i = 0; i <= n; i++)
                    {
                        double u = (double)i / n, v = (double)j / n;
                        double wa = (1 - u) * (1 - v), wb = u * (1 - v), wc = u * v, wd = (1 - u) * v;
                        var point = new Point3d(wa * p[0].X + wb * p[1].X + wc * p[2].X + wd * p[3].X, wa * p[0].Y + wb * p[1].Y + wc * p[2].Y + wd * p[3].Y, wa * p[0].Z + wb * p[1].Z + wc * p[2].Z + wd * p[3].Z);
                        var normal = nv[0] * wa + nv[1] * wb + nv[2] * wc + nv[3] * wd;
                        normal.Unitize();
                        var depth = wa * d[0] + wb * d[1] + wc * d[2] + wd * d[3];
                        result.Vertices.Add(point + normal * (depth * Profile(swapped[fi] ? u : v)));
                    }
                }
                for (var j = 0; j < n; j++)
                {
                    for (var i = 0; i < n; i++)
                    {
                        var k = start + j * (n + 1) + i;
                        result.Faces.AddFace(k, k + 1, k + n + 2, k + n + 1);
                    }
                }
            }
            result.Normals.ComputeNormals();
            return result;
        }
    }
}
