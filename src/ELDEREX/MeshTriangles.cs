using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>A mesh cut into triangles, each knowing the triangle across each of its edges, for walking on the mesh.</summary>
    internal sealed class MeshTriangles
    {
        public readonly Mesh Mesh;
        public readonly Point3d[] Points;
        public readonly int[][] Triangles;
        public readonly Vector3d[] FaceNormals;
        public readonly Vector3d[] VertexNormals;
        // Neighbours[f][k]: triangle across the edge opposite corner k of triangle f, -1 on a naked edge.
        public readonly int[][] Neighbours;

        public MeshTriangles(Mesh mesh)
        {
            Mesh = mesh.DuplicateMesh();
            Mesh.Faces.ConvertQuadsToTriangles();
            Mesh.RebuildNormals();
            Points = Mesh.Vertices.Select(v => (Point3d)v).ToArray();
            Triangles = Mesh.Faces.Select(f => new[] { f.A, f.B, f.C }).ToArray();
            FaceNormals = Triangles.Select(t =>
            {
                var n = Vector3d.CrossProduct(Points[t[1]] - Points[t[0]], Points[t[2]] - Points[t[0]]);
                n.Unitize();
                return n;
            }).ToArray();
            VertexNormals = Enumerable.Range(0, Points.Length).Select(i => (Vector3d)Mesh.Normals[i]).ToArray();

            var topo = Mesh.TopologyVertices;
            var edges = new Dictionary<(int, int), List<(int, int)>>();
            for (var f = 0; f < Triangles.Length; f++)
            {
                for (var k = 0; k < 3; k++)
                {
                    int a = topo.TopologyVertexIndex(Triangles[f][(k + 1) % 3]), b = topo.TopologyVertexIndex(Triangles[f][(k + 2) % 3]);
                    var key = (Math.Min(a, b), Math.Max(a, b));
                    if (!edges.TryGetValue(key, out var list)) edges[key] = list = new List<(int, int)>();
                    list.Add((f, k));
                }
            }
            Neighbours = Triangles.Select(t => new[] { -1, -1, -1 }).ToArray();
            foreach (var list in edges.Values.Where(l => l.Count == 2))
            {
                Neighbours[list[0].Item1][list[0].Item2] = list[1].Item1;
                Neighbours[list[1].Item1][list[1].Item2] = list[0].Item1;
            }
        }

        public Point3d Corner(int face, int k) => Points[Triangles[face][k]];

        // Closest point on the mesh, false when it is farther than maxDistance.
        public bool Closest(Point3d point, double maxDistance, out int face, out Point3d onMesh)
        {
            var mp = Mesh.ClosestMeshPoint(point, maxDistance);
            face = mp?.FaceIndex ?? -1;
            onMesh = mp?.Point ?? Point3d.Unset;
            return mp != null;
        }

        // Barycentric coordinates of a point in the plane of the triangle.
        public double[] Barycentric(int face, Point3d p)
        {
            Point3d a = Corner(face, 0), b = Corner(face, 1), c = Corner(face, 2);
            var n = Vector3d.CrossProduct(b - a, c - a);
            var area = n * n;
            if (area <= 0) return new[] { 1.0 / 3, 1.0 / 3, 1.0 / 3 };
            var u = (Vector3d.CrossProduct(c - b, p - b) * n) / area;
            var v = (Vector3d.CrossProduct(a - c, p - c) * n) / area;
            return new[] { u, v, 1 - u - v };
        }

        // Change of the barycentric coordinates along a direction.
        public double[] BarycentricDirection(int face, Vector3d d)
        {
            var b0 = Barycentric(face, Corner(face, 0));
            var b1 = Barycentric(face, Corner(face, 0) + d);
            return new[] { b1[0] - b0[0], b1[1] - b0[1], b1[2] - b0[2] };
        }

        // Distance (in lengths of d) from p along d to the border of the triangle, and the corner opposite the edge reached.
        public double Exit(int face, Point3d p, Vector3d d, out int corner)
        {
            var b = Barycentric(face, p);
            var db = BarycentricDirection(face, d);
            var t = double.MaxValue;
            corner = -1;
            for (var k = 0; k < 3; k++)
            {
                if (db[k] >= -1e-15) continue;
                var tk = Math.Max(0, b[k]) / -db[k];
                if (tk < t)
                {
                    t = tk;
                    corner = k;
                }
            }
            return t;
        }

        public Vector3d ProjectOnFace(int face, Vector3d v)
        {
            var n = FaceNormals[face];
            return v - (v * n) * n;
        }

        // Linear interpolation of one value per vertex at a point of the triangle.
        public Vector3d Interpolate(int face, Point3d p, IList<Vector3d> values)
        {
            var b = Barycentric(face, p);
            var t = Triangles[face];
            return b[0] * values[t[0]] + b[1] * values[t[1]] + b[2] * values[t[2]];
        }

        public double LongestEdge(int face)
        {
            return Math.Max(Corner(face, 0).DistanceTo(Corner(face, 1)), Math.Max(Corner(face, 1).DistanceTo(Corner(face, 2)), Corner(face, 2).DistanceTo(Corner(face, 0))));
        }
    }
}
