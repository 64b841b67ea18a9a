using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // For each point a unit vector tangent to the mesh at its closest mesh point, at a random angle.
        public static List<Vector3d> RandomVectorsOnMesh(Mesh mesh, List<Point3d> points, Random random)
        {
            return points.Select(p =>
            {
                var normal = NormalAtClosestPoint(mesh, p);
                var x = Tools.LateralUnitVector(new Vector3f((float)normal.X, (float)normal.Y, (float)normal.Z));
                var angle = random.NextDouble() * 2 * Math.PI;
                return Math.Cos(angle) * x + Math.Sin(angle) * Vector3d.CrossProduct(normal, x);
            }).ToList();
        }

        // Unit normal of the face holding the closest mesh point (Z when there is none).
        internal static Vector3d NormalAtClosestPoint(Mesh mesh, Point3d p)
        {
            var mp = mesh.ClosestMeshPoint(p, 0);
            if (mp == null) return Vector3d.ZAxis;
            var f = mesh.Faces[mp.FaceIndex];
            Point3d a = mesh.Vertices[f.A], b = mesh.Vertices[f.B], c = mesh.Vertices[f.C], d = mesh.Vertices[f.D];
            var normal = f.IsQuad ? Vector3d.CrossProduct(c - a, d - b) : Vector3d.CrossProduct(b - a, c - a);
            normal.Unitize();
            return normal;
        }
    }
}
