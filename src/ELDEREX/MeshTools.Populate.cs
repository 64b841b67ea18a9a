using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // Exactly n random points on the mesh: each one on a triangle drawn with a probability equal to its share of the
        // area, then uniformly on that triangle.
        public static List<Point3d> MeshPopulateExact(Mesh mesh, int n, int seed)
        {
            var triangles = PopulateTriangles(mesh);
            var cumulated = new double[triangles.Count];
            var total = 0.0;
            for (var i = 0; i < triangles.Count; i++)
            {
                total += PopulateTriangleArea(triangles[i]);
                cumulated[i] = total;
            }
            var random = new Random(seed);
            var points = new List<Point3d>();
            for (var k = 0; k < n && total > 0; k++)
            {
                var index = Array.BinarySearch(cumulated, random.NextDouble() * total);
                index = Math.Min(index < 0 ? ~index : index, triangles.Count - 1);
                points.Add(PopulatePointOnTriangle(triangles[index], random));
            }
            return points;
        }

        // About n random points on the mesh, faster for many points: each triangle gets its share of n by area (the
        // fraction left over is drawn at random), its points uniformly on it.
        public static List<Point3d> MeshPopulateFast(Mesh mesh, int n, int seed)
        {
            var triangles = PopulateTriangles(mesh);
            var total = triangles.Sum(PopulateTriangleArea);
            var random = new Random(seed);
            var points = new List<Point3d>();
            if (total <= 0)
            {
                return points;
            }
            foreach (var triangle in triangles)
            {
                var share = n * PopulateTriangleArea(triangle) / total;
                var count = (int)share + (random.NextDouble() < share - (int)share ? 1 : 0);
                for (var k = 0; k < count; k++)
                {
                    points.Add(PopulatePointOnTriangle(triangle, random));
                }
            }
            return points;
        }

        // The mesh's faces as triangles (a quad split along A-C).
        private static List<Point3d[]> PopulateTriangles(Mesh mesh)
        {
            var triangles = new List<Point3d[]>();
            foreach (var f in mesh.Faces)
            {
                var v = mesh.Vertices;
                triangles.Add(new[] { v.Point3dAt(f.A), v.Point3dAt(f.B), v.Point3dAt(f.C) });
                if (f.IsQuad)
                {
                    triangles.Add(new[] { v.Point3dAt(f.A), v.Point3dAt(f.C), v.Point3dAt(f.D) });
                }
            }
            return triangles;
        }

        private static double PopulateTriangleArea(Point3d[] t) => 0.5 * Vector3d.CrossProduct(t[1] - t[0], t[2] - t[0]).Length;

        private static Point3d PopulatePointOnTriangle(Point3d[] t, Random random)
        {
            var u = random.NextDouble();
            var v = random.NextDouble();
            if (u + v > 1)
            {
                u = 1 - u;
                v = 1 - v;
            }
            return t[0] + u * (t[1] - t[0]) + v * (t[2] - t[0]);
        }
    }
}
